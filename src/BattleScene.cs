using System;
using System.Collections;
using DG.Tweening;
using EZObjectPools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattleScene : MonoBehaviour
{
    public GameObject scene;
    public GameObject gameCamera;
    [Header("UI")]
    public GameObject canvas;
    public GameObject gameHUD;
    public Image transition;
    public EventSystem eventSystem;

	[Header("HUD")]
	public GameObject hudsGroup;
	public RectTransform hudPicoo;
	public RectTransform hudPlayer;
	public Text textPlayerName;
	public Text textCurrentHealth;
	public Text textMaxHealth;
	public Gradient gradientHealth;

    [Header("Battle Dialog")]
    public GameObject panelBattle;
    public Text textBattleMsg;
    public Text textBattleMsgSmall;
    public GameObject buttonsGroup;

    [Header("Characters")]
    public Transform playerGroup;
    public GameObject[] players;
    public Transform picoo;
    public SkinnedMeshRenderer picooRenderer;
    public Material matHidden;

    [Header("Buttons")]
    public Button buttonAttack;
    public Button buttonCharacter;
    public Button buttonItem;
    public Button buttonRun;
    public Button buttonPopcorn;

    [Header("Popcorn")]
    public GameObject popcorn;
    public Text textNumberPopcorns;
    public Transform popcornSpawn;
    public Transform popcornTarget;

    [Header("Particles")]
    public GameObject particlesPopcornBreak;

    [Header("Audio")]
    public AudioClip mapBGM;
    public AudioClip battleBGM;

    public delegate void ActionBattleEnded();

    Material matOriginal;
    Coroutine dialogRoutine;

    float initialYPosition;
    Slider sliderPicoo;
    Slider sliderPlayer;
    Image fillImgPicoo;
    Image fillImgPlayer;

    public bool BattleStarted { get; private set; }
    public bool IsReady { get; private set; }
    float healthPicoo;
    float healthPlayer;
    float initialHealthPlayer;

    string playerName;
    int idCharacter;
    int playerID;
    Animator playerAnim;
    Animator picooAnim;

    IBattleWeapon playerWeapon;
    IBattleWeapon picooWeapon;

    int nPopcorns;
    Inventario playerInventory;
    GameObject instPopcorn;
    int pointsEarned;
    float charInterval = 0.017f;

    public static event ActionBattleEnded OnBattleEnded;

    EZObjectPool poolPopcornBreak;

    public static BattleScene Instance;

    void Awake()
    {
        Instance = this;
        BattleStarted = false;

        matOriginal = picooRenderer.material;
		
		buttonRun.onClick.AddListener(Run);
		buttonCharacter.onClick.AddListener(ChangeCharacter);
		buttonAttack.onClick.AddListener(Attack);
		buttonPopcorn.onClick.AddListener(ThrowPopcorn);

		sliderPicoo = hudPicoo.GetComponentInChildren<Slider>();
		sliderPlayer = hudPlayer.GetComponentInChildren<Slider>();
		fillImgPicoo = sliderPicoo.fillRect.GetComponentInChildren<Image>();
		fillImgPlayer = sliderPlayer.fillRect.GetComponentInChildren<Image>();

		initialYPosition = playerGroup.localPosition.y;
        picooAnim = picoo.GetComponent<Animator>();
        picooWeapon = picoo.GetComponent<IBattleWeapon>();

	    poolPopcornBreak = EZObjectPool.CreateObjectPool(particlesPopcornBreak, particlesPopcornBreak.name, 15, true, true, true);
    }

    void Start()
	{
		scene.SetActive(false);
        IsReady = true;

        InputUI.OnChangeInput += OnControlLayoutChange;
        Idioma.OnIdiomaAlterado += OnLanguageChanged;
	}

    public void StartBattle(Transform player)
    {
        BattleStarted = true;

        canvas.SetActive(true);
        gameHUD.SetActive(false);

        fillImgPicoo.gameObject.SetActive(true);
        fillImgPlayer.gameObject.SetActive(true);

        GameManager.JogoPausado = true;
        InputUI.Instance.SetCursorVisibility(true);

        SoundManager.Instance.PlayBGM(battleBGM, 0.25f, 0.1f);

        InitCharacter(player);
        InitPicoo();

        Sequence seqFade = DOTween.Sequence();
        seqFade.Append(transition.DOFade(0.8f, 0.15f));
        seqFade.Append(transition.DOFade(0f, 0.15f));
        seqFade.SetLoops(8);

        picooRenderer.material = matHidden;

        playerGroup.localPosition = new Vector3(1.6f, initialYPosition, playerGroup.localPosition.z);
        picoo.localPosition = new Vector3(-8.6f, initialYPosition, picoo.localPosition.z);

        Sequence seqCharEntrada = DOTween.Sequence();
        seqCharEntrada.Append(playerGroup.DOLocalMoveX(0f, 1f).SetEase(Ease.Linear))
                    .Join(picoo.DOLocalMoveX(-5f, 1f).SetEase(Ease.Linear))
                    .AppendCallback(() =>
                    {
                        picooRenderer.material = matOriginal;
                        SoundManager.Instance.PlaySFX(9);
                    });

        Sequence seqCenas = DOTween.Sequence();
        seqCenas.Append(transition.DOFade(0f, 0f));
        seqCenas.AppendCallback(() => { transition.gameObject.SetActive(true); });
        seqCenas.Append(seqFade);
        seqCenas.AppendInterval(0.2f);
        seqCenas.Append(transition.DOFade(1f, 0.2f));
        seqCenas.AppendCallback(() =>
        {
            gameCamera.SetActive(false);
            scene.SetActive(true);
            InputUI.Instance.SetCursorVisibility(true);
        });

        seqCenas.AppendInterval(1f);
        seqCenas.Append(transition.DOFade(0f, 0.5f));
        seqCenas.Join(seqCharEntrada);

        // start encounter
        string initialMsg = Idioma.Instance.GetText("BATTLE_INITIAL_MSG");

        seqCenas.AppendInterval(1f);
        seqCenas.AppendCallback(() =>
        {
            transition.gameObject.SetActive(false);
            buttonsGroup.SetActive(false);
            textBattleMsgSmall.gameObject.SetActive(false);

            panelBattle.SetActive(true);

            if (dialogRoutine != null)
                StopCoroutine(dialogRoutine);
            dialogRoutine = StartCoroutine(WriteDialog(initialMsg, textBattleMsg));
        });

        seqCenas.AppendInterval(initialMsg.Length * charInterval + 1.2f);
        
        // start turn
        hudPicoo.anchoredPosition = new Vector2(340f, hudPicoo.anchoredPosition.y);
        hudPlayer.anchoredPosition = new Vector2(-340f, hudPlayer.anchoredPosition.y);
        seqCenas.AppendCallback(() =>
        {
            hudsGroup.SetActive(true);
        });

        seqCenas.Append(hudPicoo.DOAnchorPosX(0f, 0.5f)).Join(hudPlayer.DOAnchorPosX(0f, 0.5f));

        seqCenas.AppendCallback(() =>
        {
            textBattleMsg.gameObject.SetActive(false);
            textBattleMsgSmall.gameObject.SetActive(true);
            buttonsGroup.SetActive(true);

            eventSystem.SetSelectedGameObject(buttonAttack.gameObject);
        });
        seqCenas.Play();
    }

    void InitCharacter(Transform player)
    {
        foreach (GameObject go in players)
            go.SetActive(false);

        idCharacter = player
            .GetComponent<IdentificadorPlayer>().idPersonagem;
        players[idCharacter].SetActive(true);

        playerName = "";
        switch (idCharacter)
        {
            case 0:
                playerName = Idioma.Instance.GetText("BATTLE_JIM");
                break;
            case 1:
                playerName = Idioma.Instance.GetText("BATTLE_LIZ");
                break;
            case 2:
                playerName = Idioma.Instance.GetText("BATTLE_RON");
                break;
            case 3:
                playerName = Idioma.Instance.GetText("BATTLE_PICOO");
                break;
        }

        textPlayerName.text = playerName;

        var vidaJogador = player.GetComponent<VidaJogador>();
        sliderPlayer.maxValue = vidaJogador.vidaMaxima;
        sliderPlayer.value = vidaJogador.vidaAtual;
        fillImgPlayer.color = gradientHealth.Evaluate(sliderPlayer.value / sliderPlayer.maxValue);
        textCurrentHealth.text = vidaJogador.vidaAtual.ToString();
        textMaxHealth.text = "/ " + vidaJogador.vidaMaxima;

        playerAnim = players[idCharacter].GetComponent<Animator>();
        playerWeapon = players[idCharacter].GetComponentInChildren<IBattleWeapon>();

        healthPlayer = vidaJogador.vidaAtual;
        initialHealthPlayer = healthPlayer;

        playerID = player.GetComponent<IdentificadorPlayer>().IdJogador;

		nPopcorns = 0;
		playerInventory = player.GetComponent<Inventario>();
		foreach (Arma arma in playerInventory.GetArmasInventario())
		{
			if (IsPopcorn(arma))
			{
				nPopcorns += arma.municaoAtual;
			}
		}
		textNumberPopcorns.text = nPopcorns.ToString();
		buttonPopcorn.interactable = nPopcorns > 0;

        pointsEarned = 0;
    }

    void InitPicoo()
    {
        sliderPicoo.maxValue = 100f;
        sliderPicoo.value = 100f;
        healthPicoo = 100f;
    }

    //
    // buttons functions
    //

    public void Run()
    {
        ExitBattle(Idioma.Instance.GetText("BATTLE_RUN_MSG"));
    }

    public void ChangeCharacter()
    {
        buttonsGroup.SetActive(false);
        textBattleMsgSmall.gameObject.SetActive(false);

        if (dialogRoutine != null)
            StopCoroutine(dialogRoutine);
        string changeMsg = Idioma.Instance.GetText("BATTLE_CHAR_MSG");
        dialogRoutine = StartCoroutine(WriteDialog(changeMsg, textBattleMsg));

        Sequence seqFalaTrocou = DOTween.Sequence();
        seqFalaTrocou.AppendInterval(changeMsg.Length * charInterval + 1.2f);
        seqFalaTrocou.AppendCallback(() =>
        {
            textBattleMsg.gameObject.SetActive(false);
            buttonsGroup.SetActive(true);
            textBattleMsgSmall.gameObject.SetActive(true);
        });

        seqFalaTrocou.Play();
    }

    void Attack()
    {
        healthPicoo -= 15f;
		float attackDuration = playerWeapon.GetAttackDuration();
        Coroutine colorRoutine = StartCoroutine(
            RefreshHealthColor(sliderPicoo, fillImgPicoo, healthPicoo));

        buttonsGroup.SetActive(false);
        textBattleMsgSmall.gameObject.SetActive(false);

        if (dialogRoutine != null)
            StopCoroutine(dialogRoutine);
        string attackMsg = string.Format(Idioma.Instance.GetText("BATTLE_ATTACK_MSG"),
            playerName, playerWeapon.GetAttackName());
        dialogRoutine = StartCoroutine(WriteDialog(attackMsg, textBattleMsg));

        Sequence seqAttack = DOTween.Sequence();
        seqAttack.AppendInterval(attackMsg.Length * charInterval + 0.5f);
        seqAttack.AppendCallback(() => 
        {
            playerAnim.SetTrigger("attack");
            playerWeapon.Attack();
        });
        seqAttack.AppendInterval(attackDuration);
        seqAttack.AppendCallback(() =>
        {
            SoundManager.Instance.PlaySFX(8, 0.8f);
        });
        seqAttack.Append(sliderPicoo.DOValue(healthPicoo >= 0 ? healthPicoo : 0, 0.8f)
            .SetEase(Ease.OutSine));
        seqAttack.Join(picoo.DOShakePosition(0.2f, .1f, 18, 90, false, true));
        seqAttack.AppendCallback(() => 
        { 
            if (colorRoutine != null)
                StopCoroutine(colorRoutine);

            OnTurnEnded(true);
        });
        seqAttack.Play();
    }

    void StartSecondTurn()
    {
        healthPlayer -= 20f;
		float attackDuration = picooWeapon.GetAttackDuration();
        Coroutine healthRoutine = StartCoroutine(RefreshHealthNumber());
        Coroutine colorRoutine = StartCoroutine(RefreshHealthColor(sliderPlayer, fillImgPlayer, healthPlayer));

        textBattleMsg.text = "";
        panelBattle.SetActive(true);
        if (dialogRoutine != null)
            StopCoroutine(dialogRoutine);
        string attackMsg = string.Format(Idioma.Instance.GetText("BATTLE_ATTACK_MSG_2"),
            picooWeapon.GetAttackName());
        dialogRoutine = StartCoroutine(WriteDialog(attackMsg, textBattleMsg));

        Sequence seqAttack = DOTween.Sequence();
        seqAttack.AppendInterval(attackMsg.Length * charInterval + 0.5f);
        seqAttack.AppendCallback(() => 
        {
            picooAnim.SetTrigger("attack");
            picooWeapon.Attack();
        });
        seqAttack.AppendInterval(attackDuration);
        seqAttack.AppendCallback(() =>
        {
            SoundManager.Instance.PlaySFX(8, 0.8f);
        });
        seqAttack.Append(sliderPlayer.DOValue(healthPlayer >= 0 ? healthPlayer : 0, 0.8f)
            .SetEase(Ease.OutSine));
        seqAttack.Join(playerAnim.transform.DOShakePosition(0.2f, .1f, 15, 90, false, true));
        seqAttack.AppendCallback(() =>
        {
            if (healthRoutine != null)
                StopCoroutine(healthRoutine);

            if (colorRoutine != null)
                StopCoroutine(colorRoutine);

            OnTurnEnded(false);
        });
        seqAttack.Play();
    }

    void OnTurnEnded(bool firstTurn)
    {
        if (healthPicoo <= 0f)
        {
            fillImgPicoo.gameObject.SetActive(false);
            OnPicooFainted();
        }
        else if (healthPlayer <= 0f)
        {
            fillImgPlayer.gameObject.SetActive(false);
            OnPlayerFainted();
        }
        else if (firstTurn)
        {
            StartSecondTurn();
        }
        else
        {
            textBattleMsg.gameObject.SetActive(false);
            textBattleMsgSmall.gameObject.SetActive(true);
            buttonsGroup.SetActive(true);

            panelBattle.SetActive(true);

            if (InputUI.Instance.IsUsingJoystick)
                SelectButtonAttack();
        }
    }

    void OnPicooFainted()
    {
        pointsEarned = 100;

        Sequence seqPicooFaint = DOTween.Sequence();
        seqPicooFaint.Append(picoo.DOMoveY(-3f, 0.2f));

        ExitBattle(Idioma.Instance.GetText("BATTLE_FAINT_PICOO_MSG"), aditionalSeq: seqPicooFaint);
    }

    void OnPlayerFainted()
    {
        Sequence seqPlayerFaint = DOTween.Sequence();
        seqPlayerFaint.Append(playerGroup.DOMoveY(-3f, 0.2f));

        ExitBattle(Idioma.Instance.GetText("BATTLE_FAINT_PLAYER_MSG"), aditionalSeq: seqPlayerFaint);
    }

	// The popcorn throwable, whose ammo the battle counts and spends.
	static bool IsPopcorn(Arma arma)
	{
		return arma != null && arma.GetType() == typeof(ArmaArremesso) && arma.NOME_KEY.Contains("PIPOCA");
	}

	void ThrowPopcorn()
	{
        if (nPopcorns <= 0)
            return;

		nPopcorns--;
		textNumberPopcorns.text = nPopcorns.ToString();
		buttonPopcorn.interactable = nPopcorns > 0;

		// The thrown popcorn leaves the inventory too, so the next battle counts it no more.
		foreach (Arma arma in playerInventory.GetArmasInventario())
		{
			if (IsPopcorn(arma) && arma.municaoAtual > 0)
			{
				arma.municaoAtual--;
				if (arma == playerInventory.CurrentWeapon)
					arma.AtualizarUI();
				break;
			}
		}

        buttonsGroup.SetActive(false);
        textBattleMsgSmall.gameObject.SetActive(false);

        if (dialogRoutine != null)
            StopCoroutine(dialogRoutine);
        string throwMsg = string.Format(Idioma.Instance.GetText("BATTLE_THROW_MSG"),
                                        playerName, Idioma.Instance.GetText("ARMAMENTO_PIPOCA"));
        dialogRoutine = StartCoroutine(WriteDialog(throwMsg, textBattleMsg));

		instPopcorn = Instantiate(popcorn, popcornSpawn.position, popcorn.transform.rotation, scene.transform);
        Vector3 posPicoo = picoo.transform.localPosition;
		instPopcorn.SetActive(false);

        Sequence seqSons1 = DOTween.Sequence();
        seqSons1.AppendInterval(0.22f);
        seqSons1.AppendCallback(() =>
        {
            SoundManager.Instance.PlaySFXAt(47, popcornTarget.position, bgmVolMultiplier: 0.05f, volume: 3f);
        });
        seqSons1.AppendInterval(.1f);
        seqSons1.AppendCallback(() =>
        {
            SoundManager.Instance.PlaySFXAt(47, popcornTarget.position, bgmVolMultiplier: 0.05f, volume: 3f);
        });

        Sequence seqPopcorn = DOTween.Sequence();
		seqPopcorn.AppendInterval(throwMsg.Length * charInterval + 0.5f);
        seqPopcorn.AppendCallback(() =>
        {
            instPopcorn.SetActive(true);
            SoundManager.Instance.PlaySFXAt(46, popcornSpawn.position, volume: 2f);
        });
        seqPopcorn.Append(instPopcorn.transform.DOJump(popcornTarget.position, jumpPower: 3f, numJumps: 1, duration: 1f)
								 .SetEase(Ease.Linear));
        seqPopcorn.Join(instPopcorn.transform.DORotate(new Vector3(180f, 0f, 0f), 1f).SetEase(Ease.Linear));
        seqPopcorn.AppendCallback(() =>
        {
            SoundManager.Instance.PlaySFXAt(47, popcornTarget.position, volume: 4f);
        });
		seqPopcorn.Append(instPopcorn.transform.DOLocalMoveY(2.5f, 0.5f)
								 .SetEase(Ease.OutBack));
        seqPopcorn.Join(picoo.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack));
        seqPopcorn.Append(instPopcorn.transform.DOLocalMoveY(posPicoo.y, 0.5f).SetEase(Ease.OutBounce));
        seqPopcorn.Join(seqSons1);
		seqPopcorn.AppendInterval(1f);
        seqPopcorn.AppendCallback(() =>
        {
            SoundManager.Instance.PlaySFXAt(92, instPopcorn.transform.position, volume: 2.5f);
        });
		seqPopcorn.Append(instPopcorn.transform.DOShakePosition(0.5f, .15f, 12, 90, false, true));
		seqPopcorn.AppendInterval(1.5f);
		seqPopcorn.AppendCallback(() => 
		{
			TryCapture(instPopcorn);
		});
        seqPopcorn.Play();
	}

	void TryCapture(GameObject instPopcorn)
	{
		float taxaCaptura = (0.7f * (100 - healthPicoo)) + 2;
		if (UnityEngine.Random.Range(0f, 100f) <= taxaCaptura)
		{
            pointsEarned = 200;

            SoundManager.Instance.PlayBGM(0, bgmVol: 0.2f);
            SaveManager.Instance.SalvarDesbloqueavelPersonagem("Picoo", true, true);
            AchievementsManager.Instance.CheckAllCharacters();

            string successMsg = Idioma.Instance.GetText("BATTLE_THROW_SUCCESS_MSG");
            panelBattle.SetActive(true);
            buttonsGroup.SetActive(false);
            textBattleMsgSmall.gameObject.SetActive(false);
            transition.gameObject.SetActive(true);
            if (dialogRoutine != null)
                StopCoroutine(dialogRoutine);
            dialogRoutine = StartCoroutine(WriteDialog(successMsg, textBattleMsg));
            Sequence seqFalaSucesso = DOTween.Sequence();
            seqFalaSucesso.AppendInterval(successMsg.Length * charInterval + 1.2f);
            seqFalaSucesso.AppendCallback(() =>
            {
                ExitBattle(Idioma.Instance.GetText("BATTLE_UNLOCKED_MSG"), addMsgInterval: 3f);
            });
            seqFalaSucesso.Play();
        }
		else
		{
            Destroy(instPopcorn);
            poolPopcornBreak.TryGetNextObject(picoo.transform.position + new Vector3(0f, 1f),
                particlesPopcornBreak.transform.rotation);
            SoundManager.Instance.PlaySFXAt(10, picoo.transform.position, bgmVolMultiplier: 0.15f, volume: 4f);
            string failMsg = Idioma.Instance.GetText("BATTLE_THROW_FAIL_MSG");

            Sequence seqFailPopcorn = DOTween.Sequence();
            seqFailPopcorn.Append(picoo.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack));
            seqFailPopcorn.AppendCallback(() =>
            {
                textBattleMsg.text = "";
                panelBattle.SetActive(true);
                if (dialogRoutine != null)
                    StopCoroutine(dialogRoutine);
                dialogRoutine = StartCoroutine(WriteDialog(failMsg, textBattleMsg));
            });
            seqFailPopcorn.AppendInterval(failMsg.Length * charInterval + 1.5f);
            seqFailPopcorn.AppendCallback(() =>
            {
                StartSecondTurn();
            });

            seqFailPopcorn.Play();
        }
	}

    IEnumerator WriteDialog(string msg, Text text)
    {
        char[] chars = msg.ToCharArray();
        text.text = "";
        text.gameObject.SetActive(true);

        for (int i = 0; i < chars.Length; i++)
        {
            text.text += chars[i];
            yield return new WaitForSeconds(charInterval);
        }
    }

    IEnumerator RefreshHealthNumber()
    {
        do
        {
            textCurrentHealth.text = Mathf.RoundToInt(sliderPlayer.value).ToString();
            yield return null;
        }
        while (sliderPlayer.value != healthPlayer);
    }

    IEnumerator RefreshHealthColor(Slider slider, Image fillImage, float finalHealth)
    {
        do
        {
            fillImage.color = gradientHealth.Evaluate(slider.value / slider.maxValue);
            yield return null;
        }
        while (slider.value != finalHealth);
    }

    void ExitBattle(string msg, Sequence aditionalSeq = null, float addMsgInterval = 0f)
    {
        panelBattle.SetActive(true);

        buttonsGroup.SetActive(false);
        textBattleMsgSmall.gameObject.SetActive(false);

        transition.gameObject.SetActive(true);
        if (dialogRoutine != null)
            StopCoroutine(dialogRoutine);
        dialogRoutine = StartCoroutine(WriteDialog(msg, textBattleMsg));

        Sequence seqSaindo = DOTween.Sequence();
        seqSaindo.AppendInterval(msg.Length * charInterval + 1.2f + addMsgInterval);

        if (aditionalSeq != null)
            seqSaindo.Append(aditionalSeq);

        seqSaindo.AppendCallback(() =>
        {
            SoundManager.Instance.PlayBGM(mapBGM, bgmVol: 0.2f, fadeTime: 2f);
        });

        seqSaindo.Append(transition.DOFade(1f, 0.2f));
        seqSaindo.AppendCallback(() =>
        {
            scene.SetActive(false);

            panelBattle.SetActive(false);
            hudsGroup.SetActive(false);
            fillImgPicoo.color = gradientHealth.Evaluate(1f);
            fillImgPlayer.color = gradientHealth.Evaluate(1f);
            gameHUD.SetActive(true);
            gameCamera.SetActive(true);

            IsReady = false;
            BattleStarted = false;

            if (instPopcorn != null)
            {
                Destroy(instPopcorn);
                picoo.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        });
        seqSaindo.AppendInterval(1f);
        seqSaindo.AppendCallback(() =>
        {
            int dmg = (int)(initialHealthPlayer - healthPlayer);
            for (int i = 0; i < GameManager.Instance.vidaJogadores.Length; i++)
            {
                if (GameManager.Instance.vidaJogadores[i] != null &&
                    !GameManager.Instance.vidaJogadores[i].estaMorto)
                {
                    if (i != playerID - 1)
                        GameManager.Instance.vidaJogadores[i].FicarInvensivel(4f);
                    else
                    {
                        bool playerNaturalCure = false;
                        if (GameManager.Instance.vidaJogadores[i].vidaAtual - dmg > 0)
                            playerNaturalCure = true;

                        if (Photon.Pun.PhotonNetwork.IsMasterClient && initialHealthPlayer != healthPlayer)
                            GameManager.Instance.vidaJogadores[playerID - 1].LevarDano(dmg);

                        if (playerNaturalCure)
                            GameManager.Instance.vidaJogadores[i].FicarInvensivel(4f);
                    }
                }
            }
            if (pointsEarned > 0)
                Score.Instance.AddScoreTodos(pointsEarned, false);

            OnBattleEnded?.Invoke();
            GameManager.JogoPausado = false;
            InputUI.Instance.SetCursorVisibility(false);
        });

        seqSaindo.Append(transition.DOFade(0f, 0.5f));        
        seqSaindo.AppendCallback(() =>
        {
            canvas.SetActive(false);
            IsReady = true;
        });
        seqSaindo.Play();
    }

    public void SelectButtonAttack()
    {
        eventSystem.SetSelectedGameObject(buttonAttack.gameObject);
    }

	// events
	#region Events

	void OnControlLayoutChange()
    {
        if (InputUI.Instance.IsUsingJoystick)
            SelectButtonAttack();
    }

    void OnLanguageChanged()
    {
        if (!BattleStarted)
            return;

        playerName = "";
        switch (idCharacter)
        {
            case 0:
                playerName = Idioma.Instance.GetText("BATTLE_JIM");
                break;
            case 1:
                playerName = Idioma.Instance.GetText("BATTLE_LIZ");
                break;
            case 2:
                playerName = Idioma.Instance.GetText("BATTLE_RON");
                break;
            case 3:
                playerName = Idioma.Instance.GetText("BATTLE_PICOO");
                break;
        }

        textPlayerName.text = playerName;
    }

    private void OnDestroy()
    {
        InputUI.OnChangeInput -= OnControlLayoutChange;
        Idioma.OnIdiomaAlterado -= OnLanguageChanged;
    }

    #endregion
}
