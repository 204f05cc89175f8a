// The map scenes (Cenario01..Cenario04): one builder serves the four, with the scene's own name.
using EZCameraShake;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Host.Montagem;

namespace Host {
    public static partial class Cenas {
        /// <summary>
        /// Layer indices are looked up by name once, when the class is first used. NameToLayer
        /// gives -1 for a name missing from the project's layer list. Chao goes on the floor
        /// collider below.
        /// </summary>
        public static readonly int Chao = LayerMask.NameToLayer("Chao"), Atiravel = LayerMask.NameToLayer("Atiravel"), CamadaJogador = LayerMask.NameToLayer("Jogador");

        /// <summary>
        /// Builds the map into the scene that is already loaded. The scene's name is kept only to
        /// name the map's music clip.
        /// </summary>
        public static void Mapa() {
            string nome = SceneManager.GetActiveScene().name;
            assets.Clear();
            // Each scene keeps its own copy of the persistent managers, so a map also starts alone.
            Gerenciadores();
            var es = Add<EventSystem>("EventSystem");

            // The camera looks down at 45 degrees from behind the players and follows them.
            GameObject jogadores = Obj("Jogadores");
            var rig = Add<CameraFollow>("CameraRig");
            rig.playersParent = jogadores.transform;
            // With the rig at y 30 and z -30, pitched 45 degrees, its forward ray drops 30 units
            // while moving 30 forward. It meets the ground at the origin, where the first spawn
            // point stands.
            rig.transform.position = new Vector3(0, 30, -30);
            rig.transform.rotation = Quaternion.Euler(45, 0, 0);
            GameObject cam = Obj("Main Camera", rig.transform, typeof(Camera), typeof(CameraShaker), typeof(UltimateStack));
            cam.tag = "MainCamera";
            // orthographicSize is half the view's height in world units, so 20 units tall in all.
            // It applies when the camera is orthographic.
            cam.GetComponent<Camera>().orthographicSize = 10;
            var chao = Obj("Chao", null, typeof(BoxCollider)).GetComponent<BoxCollider>();
            chao.gameObject.layer = Chao;
            // A 200 by 200 slab one unit thick, centred half a unit down. Its top face lies at y 0
            // and it reaches 100 units each way from the origin.
            chao.size = new Vector3(200, 1, 200);
            chao.center = new Vector3(0, -0.5f, 0);

            // The HUD, the pause menu and the result, under the LoadLevel they call back.
            var loadLevel = Ui("Canvas", null, typeof(LoadLevel)).GetComponent<LoadLevel>();
            loadLevel.imagemCarregando = Ui("Carregando", loadLevel.transform);
            loadLevel.imagemCarregando.SetActive(false);
            loadLevel.transitionEffect = Add<TransitionEffect>("TransitionEffect", loadLevel.transform);
            loadLevel.transitionEffect.canvasGroup = loadLevel.transitionEffect.gameObject.AddComponent<CanvasGroup>();
            GameObject hud = Ui("HUDCanvas", loadLevel.transform, typeof(CanvasScaler));

            // PlayerManager's Awake spawns the chosen character, which the Awakes of the managers after it look up.
            var pm = Add<PlayerManager>("PlayerManager");
            // One spawn point per player slot, numbered from 1 under Jogadores, one every 2 units
            // along x: the third, SpawnJogador3, sits at (4, 0, 0).
            pm.pontosSpawnJogador = new Transform[PlayerManager.MAX_PLAYERS];
            for (int i = 0; i < pm.pontosSpawnJogador.Length; i++) {
                pm.pontosSpawnJogador[i] = Obj("SpawnJogador" + (i + 1), jogadores.transform).transform;
                pm.pontosSpawnJogador[i].position = new Vector3(i * 2, 0, 0);
            }
            pm.personagens = new GameObject[Personagens.Length];
            // One player prefab per character, indexed as Personagens, so a character's index
            // picks its prefab.
            for (int i = 0; i < Personagens.Length; i++) pm.personagens[i] = PrefabJogador(i);

            var gm = Add<GameManager>("GameManager");
            // The music clip is an empty AudioClip that carries the scene's name.
            gm.bgmClip = new AudioClip { name = nome };
            gm.eventSystem = es;
            gm.hud = hud;
            gm.playerStats = new GameObject[PlayerManager.MAX_PLAYERS];
            gm.inventarios = new GameObject[PlayerManager.MAX_PLAYERS];
            // Collects each stats panel's rune group, handed to RunaManager below; slot i belongs
            // to player i + 1.
            var runas = new GameObject[PlayerManager.MAX_PLAYERS];
            for (int i = 0; i < PlayerManager.MAX_PLAYERS; i++) {
                gm.playerStats[i] = PlayerStats(i + 1, hud.transform, out runas[i]);
                gm.inventarios[i] = InventarioUI(i + 1, hud.transform);
                var crosshair = Ui((i + 1) + "_CrosshairJoystick", hud.transform, typeof(Crosshair));
                crosshair.SetActive(false);
                // Only player 1's stats and inventory start shown, and every crosshair starts
                // hidden.
                gm.playerStats[i].SetActive(i == 0);
                gm.inventarios[i].SetActive(i == 0);
            }
            gm.msgPlayerJoin = Legenda("MsgJogadorEntrar", hud.transform, "HUD_JOGADOR_ENTRAR");
            gm.msgPlayerJoinOnline = Legenda("MsgEsperandoJogadores", hud.transform, "HUD_ESPERANDO_JOGADORES");
            Com(gm.msgPlayerJoinOnline, typeof(UIBeautify));
            // One group per character, indexed as Personagens. MapaExtras places each character's
            // exclusive weapon stand under the group of the same index.
            gm.exclusivosArmamentos = Objetos("Exclusivos", Personagens.Length);
            var dano = Ui("DanoImagem", hud.transform, typeof(Image), typeof(DanoEfeito)).GetComponent<DanoEfeito>();
            dano.tag = "DanoImagem";
            // Red with alpha 0, so the damage overlay starts invisible.
            dano.GetComponent<Image>().color = new Color(1, 0, 0, 0);
            dano.vidaCritica = Ui("VidaCritica", dano.transform, typeof(Image));
            dano.vidaCritica.SetActive(false);
            // The balance text and the dirty-screen image carry tags equal to their names.
            // MapaExtras later clears VisaoSuja's colour by finding it by name under the HUD.
            Ui("SaldoPartida", hud.transform, typeof(Text)).tag = "SaldoPartida";
            Ui("VisaoSuja", hud.transform, typeof(FadeImage)).tag = "VisaoSuja";

            var score = Add<Score>("Score", hud.transform);
            score.textoPontos = new Text[PlayerManager.MAX_PLAYERS];
            score.backgrounds = new GameObject[PlayerManager.MAX_PLAYERS];
            for (int i = 0; i < PlayerManager.MAX_PLAYERS; i++) {
                score.textoPontos[i] = Add<Text>("Pontos" + (i + 1), score.transform);
                // As with the panels, only player 1's score shows at first, and each score text
                // gets a background child.
                score.textoPontos[i].gameObject.SetActive(i == 0);
                score.backgrounds[i] = Ui("Fundo", score.textoPontos[i].transform);
            }

            var round = Add<RoundManager>("RoundManager");
            round.roundAtual = 1;   // the first round played
            round.texto = Add<Text>("Round", Ui("RoundDisplay", hud.transform).transform);
            round.texto.fontSize = 40;
            round.msgInicio = Legenda("MsgInicio", hud.transform, "HUD_INICIO");
            round.msgInicio.SetActive(false);
            Add<MoedaManager>("MoedaManager");

            // The rune manager shares its object with a RunaDatabase and is tagged. Its displays
            // are the rune groups gathered from the stats panels, in player order.
            var runaManager = Obj("RunaManager", null, typeof(RunaDatabase), typeof(RunaManager)).GetComponent<RunaManager>();
            runaManager.tag = "RunaManager";
            runaManager.runaDisplays = runas;
            PrefabsRunas();

            var inimigos = Add<InimigoManager>("InimigoManager");
            // The enemy manager is added to its PhotonView's observed components, so Photon
            // serialises it through that view.
            C<Photon.Pun.PhotonView>(inimigos.gameObject).ObservedComponents.Add(inimigos);
            inimigos.inimigoHUDTemplate = PrefabInimigoHUD();
            inimigos.regiaoInicial = Obj("RegiaoInicial").transform;
            // Made before the spawn points so that it is the region's first child, the same layout
            // the barrier regions use.
            Obj("Posicionamentos", inimigos.regiaoInicial);
            for (int i = 0; i < 8; i++) {
                Transform s = Obj("Spawn" + i, inimigos.regiaoInicial).transform;
                float a = i * Mathf.PI / 4;
                // Eight spawn points 45 degrees apart on a circle of radius 25 about the origin,
                // each turned to face the centre. For i = 2, a is pi/2, giving (25, 0, 0) and a
                // facing of (-25, 0, 0).
                s.position = new Vector3(Mathf.Sin(a) * 25, 0, Mathf.Cos(a) * 25);
                s.rotation = Quaternion.LookRotation(-s.position);
            }
            // MapaExtras, called below, appends the pooping pigeon to this list, so it must run
            // after this assignment.
            inimigos.inimigos = TiposInimigos(inimigos.transform);

            var loot = Add<LootManager>("LootManager");
            PrefabsLoot(loot);

            gm.menuPause = MenuPausa(loadLevel.transform);
            gm.resultado = ResultadoUI(loadLevel.transform);
            MapaOnline(loadLevel, hud);
            // MapaExtras runs after the player panels, the exclusive groups and the enemy types
            // exist, since it reads all three.
            MapaExtras(gm, hud, es, rig.gameObject, inimigos);
            gm.selecaoPersonagem = SelecaoCoop(loadLevel.transform, hud);
        }

        // A player's stats panel, tagged by the player's number: life, mana (the ultimate slider), avatar, name, speed, runes.
        static GameObject PlayerStats(int n, Transform hud, out GameObject runas) {
            GameObject stats = Ui(n + "_PlayerStats", hud);
            // The tag is the player's number and the panel name: player 2's is 2_PlayerStats.
            stats.tag = n + "_PlayerStats";
            Transform vida = Ui("VidaSlider", stats.transform, typeof(Slider)).transform;
            Ui("Fill", Ui("Fill Area", vida).transform, typeof(Image));
            // The Fill Area made on the line above is found again by name to hold the life text.
            Ui("VidaInfo", vida.Find("Fill Area"), typeof(Text));
            Transform mana = Ui("UltimateSlider", stats.transform, typeof(Slider)).transform;
            Ui("ManaInfo", Ui("Fill Area", mana).transform, typeof(Text));
            // MapaExtras finds this group by the path UltimateSlider/BotaoGrp to add the ultimate
            // message, so these names must stay in step.
            Ui("BotaoGrp", mana);
            Legenda("Mensagem", mana, "HUD_ULTIMATE_CARREGANDO");
            Ui("Avatar", stats.transform, typeof(Image), typeof(AvatarJogador));
            Ui("Nome", stats.transform, typeof(Text)).SetActive(false);
            Ui("VelocidadeText", Ui("Velocidade", stats.transform).transform, typeof(Text));
            runas = Ui("Runas", stats.transform);
            // Three rune images, Runa0 to Runa2, go inside the group returned through runas.
            for (int i = 0; i < 3; i++) Ui("Runa" + i, runas.transform, typeof(Image));
            return stats;
        }

        // A player's inventory panel: the three weapon slots (the throw strength under the third), ammo and the weapon's details.
        static GameObject InventarioUI(int n, Transform hud) {
            GameObject inv = Ui(n + "_Inventario", hud);
            // Tagged like the stats panel: player 3's inventory is 3_Inventario.
            inv.tag = n + "_Inventario";
            Transform armas = Ui("Armas", inv.transform).transform;
            for (int i = 1; i <= 3; i++) Preencher(Add<SlotArma>("SlotArma0" + i, armas)).iconeArma.gameObject.SetActive(false);
            // The loop names the slots SlotArma01 to SlotArma03, so the throw strength slider is
            // found under the last one by that name.
            Ui("Slider", Ui("ForcaUI", armas.Find("SlotArma03")).transform, typeof(Slider));
            Ui("Texto", Ui("Municao", inv.transform, typeof(Municao)).transform, typeof(Text)).GetComponent<Text>().fontSize = 30;
            // Damage, rate and ammo sit in the part of the details that the co-op layout hides.
            var detalhes = Add<DetalhesArma>("DetalhesArma", inv.transform);
            detalhes.infoDetalhada = Ui("InfoDetalhada", detalhes.transform);
            // Each of the three detail texts is named after the key passed with it to Definir.
            foreach (string t in new[] { "textoDano", "textoCadencia", "textoMunicao" }) Definir(detalhes, t, Add<Text>(t, detalhes.infoDetalhada.transform));
            Preencher(detalhes);
            return inv;
        }

        // A label whose text is the language's for its key.
        static GameObject Legenda(string nome, Transform pai, string chave) {
            GameObject go = Ui(nome, pai, typeof(IdiomaText));
            go.GetComponent<IdiomaText>().KEY = chave;
            return go;
        }

        static PauseMenu MenuPausa(Transform canvas) {
            var pausa = Add<PauseMenu>("PauseMenu", canvas);
            pausa.frame = Add<UIBeautify>("Pausa", pausa.transform);
            pausa.buttonContinue = Add<NavigationButton>("PausaContinuar", pausa.frame.transform).GetComponent<Button>();
            pausa.buttonOptions = Add<Button>("PausaOpcoes", pausa.frame.transform);
            pausa.buttonGuide = Add<Button>("PausaControles", pausa.frame.transform);
            pausa.buttonOpenPopUp = Add<Button>("PausaMenuPrincipal", pausa.frame.transform);
            pausa.popUpMainMenu = Add<UIBeautify>("PopUpMenuPrincipal", pausa.frame.transform);
            Legenda("Texto", pausa.popUpMainMenu.transform, "PAUSA_CONFIRMAR_SAIR");
            pausa.buttonMainMenu = Add<Button>("ConfirmarSair", pausa.popUpMainMenu.transform);
            pausa.buttonClosePopUp = Add<NavigationButton>("CancelarSair", pausa.popUpMainMenu.transform).GetComponent<Button>();
            pausa.windowGuide = Add<UIBeautify>("GuiaControles", pausa.frame.transform);
            foreach (string k in new[] { "MOVER", "MIRAR", "ATACAR", "ESPECIAL", "ULTIMATE", "TROCAR_ARMA", "COMPRAR" })
                Legenda("Controle", pausa.windowGuide.transform, "CONTROLES_" + k);
            pausa.buttonGuideContinue = Add<Button>("GuiaEntendi", pausa.windowGuide.transform);
            pausa.buttonGuideBack = Obj("GuiaVoltar", pausa.frame.transform, typeof(UIBeautify), typeof(NavigationButton)).GetComponent<UIBeautify>();
            // All three buttons answer the Cancel action, but only Continue stays enabled; the
            // popup's cancel and the guide's back button start disabled.
            foreach (Component b in new Component[] { pausa.buttonContinue, pausa.buttonClosePopUp, pausa.buttonGuideBack }) {
                var nav = b.GetComponent<NavigationButton>();
                nav.actionName = "Cancel";
                nav.enabled = b != pausa.buttonClosePopUp && b != pausa.buttonGuideBack;
            }
            // Continue gets the main menu popup as its overlay menu.
            pausa.buttonContinue.GetComponent<NavigationButton>().overlayMenu = pausa.popUpMainMenu.gameObject;
            // The frame, popup, guide and back button all start hidden.
            foreach (UIBeautify u in new[] { pausa.frame, pausa.popUpMainMenu, pausa.windowGuide, pausa.buttonGuideBack }) u.gameObject.SetActive(false);
            return pausa;
        }

        static Resultado ResultadoUI(Transform canvas) {
            var r = Obj("Resultado", canvas, typeof(UIBeautify), typeof(Resultado)).GetComponent<Resultado>();
            r.txtPontos = Add<Text>("ResultadoPontos", r.transform);
            r.txtRounds = Add<Text>("ResultadoRounds", r.transform);
            r.txtMoedas = Add<Text>("ResultadoMoedas", r.transform);
            r.txtMoedasTotal = Add<Text>("ResultadoMoedasTotal", r.transform);
            r.panelRunas = Ui("ResultadoRunas", r.transform);
            r.runaResultado = Asset("RunaResultado", () => Ui("RunaResultado", null, typeof(Image)));
            r.txtHighScore = Legenda("NovoRecorde", r.transform, "RESULTADO_RECORDE");
            r.txtHighScore.SetActive(false);
            r.botaoRestart = Ui("ResultadoReiniciar", r.transform, typeof(Button));
            r.botaoMenuPrincipal = Ui("ResultadoMenu", r.transform, typeof(Button));
            r.botaoMenuPrincipalMP = Ui("ResultadoMenuMP", r.transform, typeof(Button));
            // The multiplayer menu button and the whole result panel start hidden.
            r.botaoMenuPrincipalMP.SetActive(false);
            r.gameObject.SetActive(false);
            return r;
        }
    }
}
