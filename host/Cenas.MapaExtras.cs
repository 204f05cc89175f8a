// The map's extras: the stands bought with points (weapons, barriers with their regions, the fair's upgrades), the hazards
// and ambience, the pooping pigeons and the Picoo battle. Laid out off the enemies' paths to the players' spawn.
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Montagem;

namespace Host {
    public static partial class Cenas {
        static readonly AnimationCurve curvaPopIn = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

        static void MapaExtras(GameManager gm, GameObject hud, EventSystem es, GameObject cameraRig, InimigoManager inimigos) {
            // The ultimate's ready message, shown with its button; the dirty screen starts clean.
            foreach (GameObject stats in gm.playerStats) Legenda("MsgUltimate", stats.transform.Find("UltimateSlider/BotaoGrp"), "HUD_ULTIMATE");
            hud.transform.Find("VisaoSuja").GetComponent<Image>().color = new Color(1, 1, 1, 0);

            // Weapon stands for everyone, and one for each character under its exclusive group.
            string[] armas = { "ARMAMENTO_PIPOCA", "ARMAMENTO_BESTA", "ARMAMENTO_BOMBA", "ARMAMENTO_POCAO_VIDA", "ARMAMENTO_POCAO_MANA" };
            int[] precos = { 200, 1000, 500, 200, 200 };
            for (int i = 0; i < armas.Length; i++) BancaArma(armas[i], precos[i], new Vector3(-6 + 3 * i, 0, -8), null);
            string[] exclusivas = { "ARMAMENTO_ESPINGARDA", "ARMAMENTO_BESTA_COMUM", "ARMAMENTO_CAJADO_FOGO", "ARMAMENTO_PRESENTE" };
            for (int i = 0; i < exclusivas.Length; i++) BancaArma(exclusivas[i], 1500, new Vector3(9, 0, -8), gm.exclusivosArmamentos[i].transform).idPersonagem = i;

            string[] feira = { "FEIRA_DANO", "FEIRA_VELOCIDADE", "FEIRA_TEMPO_DISPARO", "FEIRA_MUNICAO", "FEIRA_VIDA" };
            for (int i = 0; i < feira.Length; i++) {
                var b = Banca<BarracaFeira>("Barraca" + i, feira[i], 500, new Vector3(-6 + 3 * i, 0, -12));
                b.upgrade = (BarracaFeira.PowerUp)i;
                b.canvasIncompativel = Legenda("Incompativel", b.transform, "HUD_INCOMPATIVEL");
                b.canvasIncompativel.SetActive(false);
                Obj("Modelo", b.transform, typeof(RotacaoView));
            }

            // Two paths: the second barrier sinks by its animation, whose end switches it off.
            Barreira("BloqueioNorte", new Vector3(-4, 0, 14), new Vector3(-12, 0, 34), false);
            Barreira("BloqueioLeste", new Vector3(20, 0, -2), new Vector3(34, 0, -10), true);
            gm.totalBloqueios = 2;

            // ---------------------------------------------------------------- hazards and ambience
            Zona<Fogueira>("Fogueira", new Vector3(-10, 0, 3), 2);
            Zona<BugZone>("BugZone", new Vector3(-10, 0, -3), 2);
            var grama = Zona<GrassZone>("Grama", new Vector3(16, 0, 8), 6);
            grama.grassParticles = Efeito("GramaParticulas");
            // Enemies carry no body, so the death zone has a kinematic one for the physics to report them.
            Zona<TriggerMorte>("ZonaMorte", new Vector3(7, 0, -17), 3).gameObject.AddComponent<Rigidbody>().isKinematic = true;
            var audio = Zona<TriggerAudio>("ZonaAudio", new Vector3(10, 0, 3), 2);
            audio.audioSource = Add<AudioSource>("SomAmbiente");
            audio.audioSource.enabled = false;
            audio.habilitar = true;
            var fade = Zona<FadeMeshes>("ZonaParede", new Vector3(13, 0, -4), 4);
            var parede = Obj("Parede", fade.transform, typeof(MeshRenderer), typeof(BoxCollider));
            parede.GetComponent<MeshRenderer>().material = new Material { name = "Parede" };
            parede.GetComponent<BoxCollider>().size = new Vector3(3, 3, 0.5f);
            parede.GetComponent<BoxCollider>().center = new Vector3(0, 1.5f, 0);
            fade.meshes = new[] { parede.GetComponent<MeshRenderer>() };
            fade.colliders = new Collider[] { parede.GetComponent<BoxCollider>() };
            fade.materials = new[] { new Material { name = "ParedeTransparente" } };
            fade.mesmoMaterial = true;

            // A pigeon on a lamp post poops on whoever stands below and chatters; another tells its lines.
            var poste = Obj("PombaNoPoste", null, typeof(PhotonView), typeof(PoopOverTime), typeof(DialogoPomba));
            poste.transform.position = new Vector3(-14, 4, 10);
            poste.GetComponent<PoopOverTime>().poop = PrefabCocoBomba();
            poste.GetComponent<PoopOverTime>().poopInterval = 8;
            var balao = poste.GetComponent<DialogoPomba>();
            balao.balaoDialogo = Obj("Balao", poste.transform);
            balao.balaoDialogo.SetActive(false);
            (balao.delayInicial, balao.delayRepeticao, balao.curvaPopIn) = (2, 4, curvaPopIn);
            var falante = Add<DialogoManager>("PombaFalante");
            falante.transform.position = new Vector3(-14, 0, -10);
            falante.KEY = "DIALOGO_POMBA";
            falante.balaoDialogo = Obj("Balao", falante.transform);
            falante.textoDialogo = Add<Text>("Fala", falante.balaoDialogo.transform);
            falante.curvaPopIn = curvaPopIn;

            // The pigeons leave poop where they die; the pooping pigeon comes from round 3.
            PrefabInimigo("Pomba").GetComponent<VidaInimigo>().coco = PrefabCoco();
            inimigos.inimigos = inimigos.inimigos.Append(TipoInimigo(inimigos.transform, PrefabPombaExplosiva<InimigoCagao>("PombaCagona", 15), 4, 0.5f, 3, 3)).ToArray();

            Batalha(gm, hud, es, cameraRig);
        }

        // A stand: its trigger, where a player stands to buy, and the canvas with its name and price that opens then.
        static T Banca<T>(string nome, string chave, int preco, Vector3 posicao, Transform pai = null) where T : ItemPartida {
            T b = Zona<T>(nome, posicao, 2, pai);
            b.NOME_KEY = chave;
            b.preco = preco;
            b.canvasUI = Ui("Canvas", b.transform);
            b.nomeTexto = Add<Text>("Nome", b.canvasUI.transform);
            b.precoTexto = Add<Text>("Preco", b.canvasUI.transform);
            b.canvasUI.SetActive(false);
            return b;
        }

        // A weapon stand, the weapon spinning over it.
        static Armamento BancaArma(string chave, int preco, Vector3 posicao, Transform pai) {
            var b = Banca<Armamento>("Banca" + Armas()[chave].name, chave, preco, posicao, pai);
            b.armamento = Armas()[chave];
            b.avatarPersonagem = Ui("Avatar", b.canvasUI.transform);
            var item = Obj("Item", b.transform, typeof(Rigidbody), typeof(RotacaoItem));
            item.GetComponent<Rigidbody>().isKinematic = true;
            item.GetComponent<RotacaoItem>().velocidade = 90;
            return b;
        }

        // A barrier (opened on every client by its view): the region it opens (child 0 its guards' posts, then its spawn
        // points) and the path lit when it opens.
        static Bloqueio Barreira(string nome, Vector3 posicao, Vector3 regiao, bool animado) {
            var b = Banca<Bloqueio>(nome, "BLOQUEIO", 500, posicao);
            C<PhotonView>(b.gameObject);
            b.quantidade = 1;
            b.regiao = Obj("Regiao" + nome).transform;
            b.parentPosicionamentos = Obj("Posicionamentos", b.regiao).transform;
            Add<Posicionamento>("Posto", b.parentPosicionamentos).transform.position = (posicao + regiao) / 2;
            for (int i = 0; i < 2; i++) Obj("Spawn" + i, b.regiao).transform.position = regiao + new Vector3(4 * i, 0, 0);
            b.toggleAoDesbloquear = new[] { Obj("Caminho" + nome) };
            b.toggleAoDesbloquearAlt = new GameObject[0];
            b.bloqueioScreenShake = new ScreenShake();
            if (animado) {
                b.bloqueioAnimado = true;
                C<Animator>(b.gameObject).AddEvent("Liberar", "Disable", 1);
                C<DisableTrigger>(b.gameObject);
            }
            return b;
        }

        // An object with a square trigger of that side, a unit and a half high.
        static T Zona<T>(string nome, Vector3 posicao, float lado, Transform pai = null) where T : Component {
            var z = Obj(nome, pai, typeof(BoxCollider), typeof(T)).GetComponent<T>();
            z.transform.position = posicao;
            var col = z.GetComponent<BoxCollider>();
            col.isTrigger = true;
            col.center = new Vector3(0, 0.75f, 0);
            col.size = new Vector3(lado, 1.5f, lado);
            return z;
        }

        // Poop on the ground (online, a room object): it hurts the players standing in it for a while.
        static GameObject PrefabCoco() {
            return Asset("Coco", () => C<PhotonView>(Zona<Coco>("Coco", Vector3.zero, 1.5f).gameObject).gameObject);
        }

        // Poop falling from above: it splats on the ground, hurting and dirtying the screen of the players near it.
        static GameObject PrefabCocoBomba() {
            return Asset("CocoBomba", () => {
                var m = MontarProjetil<MagiaExplosiva>("CocoBomba", Projetil.Alvo.Jogador, 10, typeof(ExplosivoCoco));
                m.velocidade = 0;
                m.atravessarInimigos = false;
                var e = (ExplosivoCoco)Armar(m.GetComponent<ExplosivoCoco>(), true);
                (e.afetarInimigo, e.afetarPlayer, e.danoExplosao, e.alcanceExplosao, e.duracaoImagemSuja) = (false, true, 10, 3, 5);
                return m.gameObject;
            });
        }

        // A pigeon that runs at the players and bursts (in poop, or in flames) when it touches one or dies, after a blinking countdown.
        static GameObject PrefabPombaExplosiva<T>(string nome, int dano) where T : Explosivo {
            GameObject e = PrefabInimigo(nome);
            if (e.GetComponent<T>()) return e;
            var vida = e.GetComponent<VidaInimigo>();
            vida.usarDelay = true;
            vida.delayDestruicao = 1;
            C<AudioSource>(e);
            var explosivo = Armar(C<T>(e), false);
            (explosivo.afetarPlayer, explosivo.danoExplosao, explosivo.alcanceExplosao) = (true, dano, 3);
            e.GetComponent<Animator>().AddEvent("Die", "Explodir", 0.1f);
            return e;
        }

        // ---------------------------------------------------------------- the Picoo battle

        // The battle's canvas (its bars, messages and buttons), and far above the map its scene (switched on for the
        // battle) beside the character models with their battle weapons, facing Picoo.
        static void Batalha(GameManager gm, GameObject hud, EventSystem es, GameObject cameraRig) {
            var b = Add<BattleScene>("BattleScene");
            Transform batalha = Obj("Batalha").transform;
            batalha.position = new Vector3(0, 100, 0);
            b.scene = Obj("CenaBatalha", batalha);
            Obj("CameraBatalha", b.scene.transform, typeof(Camera));
            b.gameCamera = cameraRig;
            b.gameHUD = hud;
            b.eventSystem = es;
            b.canvas = Ui("BatalhaCanvas");
            b.transition = Add<Image>("Transicao", b.canvas.transform);
            b.transition.gameObject.SetActive(false);
            // The bars' group is on as the scene loads, for Awake to find their sliders; their texts are empty until a battle.
            b.hudsGroup = Ui("Barras", b.canvas.transform);
            b.hudPicoo = BarraBatalha("BarraPicoo", b.hudsGroup.transform);
            b.hudPlayer = BarraBatalha("BarraJogador", b.hudsGroup.transform);
            b.textPlayerName = Add<Text>("NomeJogador", b.hudPlayer);
            b.textCurrentHealth = Add<Text>("VidaAtual", b.hudPlayer);
            b.textMaxHealth = Add<Text>("VidaMaxima", b.hudPlayer);
            b.gradientHealth = new Gradient { colorKeys = new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(new Color(0, 1, 0, 1), 1) } };
            b.panelBattle = Ui("PainelBatalha", b.canvas.transform);
            b.textBattleMsg = Add<Text>("MsgBatalha", b.panelBattle.transform);
            b.textBattleMsgSmall = Add<Text>("MsgBatalhaMenor", b.panelBattle.transform);
            b.buttonsGroup = Ui("Botoes", b.panelBattle.transform);
            b.buttonAttack = Add<Button>("BatalhaAtacar", b.buttonsGroup.transform);
            b.buttonCharacter = Add<Button>("BatalhaPersonagem", b.buttonsGroup.transform);
            b.buttonItem = Add<Button>("BatalhaItem", b.buttonsGroup.transform);
            b.buttonRun = Add<Button>("BatalhaFugir", b.buttonsGroup.transform);
            b.buttonPopcorn = Add<Button>("BatalhaPipoca", b.buttonsGroup.transform);
            b.textNumberPopcorns = Add<Text>("NumeroPipocas", b.buttonPopcorn.transform);
            b.panelBattle.SetActive(false);

            b.picoo = Obj("Picoo", batalha, typeof(Animator), typeof(BoxCollider), typeof(PicooBattle)).transform;
            b.picooRenderer = Add<SkinnedMeshRenderer>("Modelo", b.picoo);
            b.matHidden = new Material { name = "Escondido" };
            b.playerGroup = Obj("Personagens", batalha).transform;
            Transform alvoPicoo = Obj("Alvo", b.picoo).transform, alvoJogador = Obj("Alvo", b.playerGroup).transform;
            var picoo = b.picoo.GetComponent<PicooBattle>();
            (picoo.attackTarget, picoo.particlesHit) = (alvoJogador, Efeito("ImpactoPicoo"));

            var pistola = ArmaInicial(0).GetComponent<ArmaFogo>();
            var jim = Add<PistolBattle>("Jim", b.playerGroup);
            (jim.attackTarget, jim.hitParticle, jim.tracerParticle, jim.muzzleParticle) = (alvoPicoo, pistola.hitParticle, pistola.tracerParticle, pistola.muzzleParticle);
            jim.muzzlePoint = Obj("Cano", jim.transform).transform;
            var liz = Add<SwordBattle>("Liz", b.playerGroup);
            (liz.targetPosition, liz.vortexParticles) = (alvoPicoo, Efeito("Vortice"));
            var ron = Add<StaffBattle>("Ron", b.playerGroup);
            ron.attackTarget = alvoPicoo;
            ron.magic = Asset("MagiaBatalha", () => {
                GameObject m = Obj("MagiaBatalha", null, typeof(Rigidbody), typeof(SphereCollider), typeof(ProjectileBattle));
                m.GetComponent<Rigidbody>().useGravity = false;
                m.GetComponent<SphereCollider>().isTrigger = true;
                m.GetComponent<ProjectileBattle>().hitParticle = Efeito("ImpactoMagia");
                return m;
            });
            var picooJogador = Add<PicooBattle>("Picoo", b.playerGroup);
            (picooJogador.attackTarget, picooJogador.particlesHit) = (alvoPicoo, Efeito("ImpactoPicoo"));
            b.players = new[] { jim.gameObject, liz.gameObject, ron.gameObject, picooJogador.gameObject };
            foreach (GameObject p in b.players) C<Animator>(p);
            liz.GetComponent<Animator>().AddEvent("attack", "SpawnVortex", 0.7f);

            b.popcorn = Asset("PipocaBatalha", () => Obj("PipocaBatalha"));
            b.popcornSpawn = Obj("SaidaPipoca", b.playerGroup).transform;
            b.popcornTarget = Obj("AlvoPipoca", b.picoo).transform;
            b.particlesPopcornBreak = Efeito("PipocaQuebrada");
            b.mapBGM = gm.bgmClip;
            b.battleBGM = new AudioClip { name = "Batalha" };
        }

        // A health bar of the battle: the slider with its fill.
        static RectTransform BarraBatalha(string nome, Transform pai) {
            var barra = (RectTransform)Ui(nome, pai).transform;
            var slider = Add<Slider>("Vida", barra);
            slider.fillRect = (RectTransform)Ui("Fill", slider.transform, typeof(Image)).transform;
            return barra;
        }
    }
}
