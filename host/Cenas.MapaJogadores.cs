// The map's player characters and their weapons, as prefabs (registered by name, as Photon instantiates them).
using System;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using static Host.Montagem;

namespace Host {
    public static partial class Cenas {
        /// <summary>
        /// This is a typed shorthand for Com, so callers get the attached component as T without
        /// casting.
        /// </summary>
        static T C<T>(GameObject go) where T : Component { return (T)Com(go, typeof(T)); }

        // The prefabs built for the map being loaded, each built once.
        static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();

        static GameObject Asset(string nome, Func<GameObject> montar) {
            // An entry is rebuilt when it is absent, or when Unity's bool conversion reports the
            // cached object as destroyed. Otherwise a second call for a name, such as "Explosao",
            // returns the very same object and ignores montar.
            if (!assets.TryGetValue(nome, out GameObject a) || !a) assets[nome] = a = EngineHost.Prefab(nome, montar);
            return a;
        }

        // An object of the prefab being built, under its parent (or the prefab's root).
        static GameObject Parte(string nome, GameObject pai, Vector3 posicao, params Type[] tipos) {
            GameObject go = Obj(nome, pai?.transform, tipos);
            // The position is set after parenting, so it is relative to the parent.
            go.transform.localPosition = posicao;
            return go;
        }

        // A prefab whose art is missing: an empty object standing for a particle effect or model.
        static GameObject Efeito(string nome, params Type[] tipos) {
            // Effects are cached by name, so "Queimando" is one object shared by fire spells, fire
            // explosives and fire rifts.
            return Asset(nome, () => Obj(nome, null, tipos));
        }

        static GameObject PrefabJogador(int personagem) {
            // The prefab is cached under the character's name from Personagens, so each character
            // is built once whatever index requests it.
            string nome = Personagens[personagem];
            return Asset(nome, () => {
                GameObject p = Obj(nome, null, typeof(IdentificadorPlayer), typeof(PhotonView), typeof(Rigidbody), typeof(BoxCollider),
                    typeof(Animator), typeof(AudioSource));
                p.tag = "Player";
                p.layer = CamadaJogador;
                BoxCollider corpo = Corpo(p);

                var mov = C<MovimentoJogador>(p);
                // Only character 3 goes without the dash, matching the Dash binding that goes to
                // Flying for that character below.
                mov.usaDash = personagem != 3;
                mov.particulasUpgrade = Parte("ParticulasUpgrade", p, Vector3.zero);
                mov.particulasUpgrade.SetActive(false);
                mov.sombraMobile = Parte("SombraMobile", p, Vector3.zero);

                var vida = C<VidaJogador>(p);
                // Adding the life component to the observed list makes the PhotonView sync its
                // state.
                p.GetComponent<PhotonView>().ObservedComponents.Add(vida);
                // Only the body box is listed as the player's collider, not the magnet trigger
                // added below.
                vida.collidersJogador = new Collider[] { corpo };
                vida.avatar = new Sprite { name = "Avatar" + nome };
                // The HUD and revive zone come from shared cached prefabs, and their components
                // are taken from those prefabs.
                vida.jogadorHUD = PrefabJogadorHUD().GetComponent<JogadorHUD>();
                vida.reviveCoop = PrefabReviveCoop().GetComponent<ReviveCoop>();
                vida.particulasRevivido = Efeito("ParticulasRevivido");
                vida.particulasInvencivel = Efeito("ParticulasInvencivel");
                vida.particulasUpgrade = Parte("ParticulasUpgradeVida", p, Vector3.zero);
                vida.particulasUpgrade.SetActive(false);
                vida.toggleBehavioursMorto = new Behaviour[0];
                vida.danoScreenShake = new ScreenShake();

                var inv = C<Inventario>(p);
                inv.posicaoInventario = Parte("Mao", p, new Vector3(0.4f, 1, 0.4f));
                // There are three weapon slots. Only the first starts filled, with the character's
                // starting weapon.
                inv.armasObj = new GameObject[] { ArmaInicial(personagem), null, null };
                inv.particulasUpgrade = Parte("ParticulasUpgradeArma", p, Vector3.zero);
                inv.particulasUpgrade.SetActive(false);

                // UltimateDe adds the character's ultimate subclass, and the 300 maximum applies
                // to all of them.
                Ultimate ult = UltimateDe(personagem, p);
                ult.maximo = 300;
                ult.vfxUltimateReady = Parte("UltimatePronto", p, Vector3.zero);
                ult.profileGO = Parte("UltimatePerfil", p, Vector3.zero);
                ult.vfxUltimateReady.SetActive(false);
                ult.profileGO.SetActive(false);
                ult.ultimateScreenShake = new ScreenShake();

                var ima = C<LootIma>(p);
                // The magnet is a separate child with a 6 m trigger sphere tagged Ima, so it
                // reaches far beyond the 1 m wide body without changing it.
                GameObject campoIma = Parte("Ima", p, Vector3.zero, typeof(SphereCollider));
                campoIma.tag = "Ima";
                ima.trigger = campoIma.GetComponent<SphereCollider>();
                ima.trigger.isTrigger = true;
                ima.trigger.radius = 6;
                Parte("Modelo", p, Vector3.zero, typeof(SkinnedMeshRenderer));   // the model, dressed in the equipped skin
                C<PlayerSkin>(p);

                // The "Player" actions wired to the controller as the inspector does; the flying character jumps and flies on Dash.
                var input = C<PlayerInput>(p);
                input.actions = Acoes();
                input.defaultControlScheme = "Keyboard&Mouse";
                input.defaultActionMap = "Player";
                var pc = C<PlayerController>(p);
                // Each action name must match an action in the Player map of Acoes, as the default
                // action map is set to Player.
                input.Bind("Movement", pc.OnMovement);
                input.Bind("Look", pc.OnLook);
                input.Bind("SwitchFirstWeapon", pc.OnSwitchFirstWeapon);
                input.Bind("SwitchSecondWeapon", pc.OnSwitchSecondWeapon);
                input.Bind("SwitchThirdWeapon", pc.OnSwitchThirdWeapon);
                input.Bind("SwitchWeapon", pc.OnSwitchWeapon);
                input.Bind("SwitchNextWeapon", pc.OnSwitchNextWeapon);
                input.Bind("Attack", pc.OnAttack);
                input.Bind("Ultimate", pc.OnUltimate);
                input.Bind("Buy", pc.OnBuy);
                input.Bind("Pause", pc.OnPause);
                if (personagem == 3) {
                    var voo = C<Flying>(p);
                    voo.jumpForce = 5;
                    voo.flyInitialForce = 3;
                    voo.flyForce = 10.5f;
                    // The ground checker sits 0.1 m below the feet, under the body's lower edge.
                    voo.groundChecker = Parte("GroundChecker", p, new Vector3(0, -0.1f, 0)).transform;
                    input.Bind("Dash", voo.OnDash);
                } else {
                    input.Bind("Dash", pc.OnDash);
                }

                // The clips' animation events of each character's attacks (the animator sends them to Inventario).
                var anim = p.GetComponent<Animator>();
                // Character 2 only starts its attack from the clip and triggers its ultimate at
                // the middle of its clip. Every other character uses then ends its weapon within
                // the atacar clip.
                if (personagem == 2) {
                    anim.AddEvent("atacar", "IniciarAtaque", 0.15f);
                    anim.AddEvent("ativarUltimate", "IniciarUltimate", 0.5f);
                } else {
                    anim.AddEvent("atacar", "UsarArmaAtual", 0.15f);
                    anim.AddEvent("atacar", "FinalizarAtaque", 0.3f);
                }
                // Character 1 also has four combo clips, each opening at 0.05 and closing at 0.35.
                // Only ataque4 fires Especial, at 0.2, between those two events.
                if (personagem == 1) {
                    foreach (string a in new[] { "ataque1", "ataque2", "ataque3", "ataque4" }) {
                        anim.AddEvent(a, "IniciarAtaque", 0.05f);
                        if (a == "ataque4") anim.AddEvent(a, "Especial", 0.2f);
                        anim.AddEvent(a, "FinalizarAtaque", 0.35f);
                    }
                    anim.AddEvent("ativarEspecial", "Especial", 0.3f);
                }
                return p;
            });
        }

        static Ultimate UltimateDe(int personagem, GameObject p) {
            // Any index other than 0 to 2 takes the default case. That case arms an Explosivo on
            // the player object itself with autoDestruicao off.
            switch (personagem) {
                case 0:
                    var jim = C<UltimateMensageiro>(p);
                    // The bomb explodes on contact and does 60 damage to enemies but not to
                    // players. Its launch force lies between 300 and 600.
                    jim.bombaUltimate = PrefabBomba("BombaUltimate", true, 60, true);
                    jim.forcaMinima = 300;
                    jim.forcaMaxima = 600;
                    return jim;
                case 1:
                    var liz = C<UltimateGuerreira>(p);
                    liz.adaga = PrefabProjetil("Adaga", Projetil.Alvo.Inimigo, 40);
                    return liz;
                case 2:
                    var ron = C<UltimateMago>(p);
                    // The rift prefab passed in becomes the explosion effect, so ExplosivoFenda
                    // leaves a FendaGelo where the spell lands.
                    ron.magiaGelo = PrefabMagia<MagiaExplosiva>("MagiaGeloUltimate", typeof(ExplosivoFenda), PrefabFenda<FendaGelo>("FendaGelo"));
                    ron.magiaGelo.transform.rotation = Quaternion.Euler(90, 0, 0);   // the spells fall from the sky
                    return ron;
                default:
                    Armar(C<Explosivo>(p), false);
                    return C<UltimatePicoo>(p);
            }
        }

        static GameObject PrefabJogadorHUD() {
            return Asset("JogadorHUD", () => {
                var hud = Add<JogadorHUD>("JogadorHUD");
                hud.nomeText = Add<Text>("Nome", hud.transform);
                hud.barras = Obj("Barras", hud.transform);
                hud.vidaImage = Add<Image>("Vida", Obj("BarraVida", hud.barras.transform).transform);
                hud.manaImage = Add<Image>("Mana", Obj("BarraMana", hud.barras.transform).transform);
                // The HUD is saved inactive and uses opaque green as its default colour.
                hud.defaultColor = new Color(0, 1, 0, 1);
                hud.gameObject.SetActive(false);
                return hud.gameObject;
            });
        }

        static GameObject PrefabReviveCoop() {
            return Asset("ReviveCoop", () => {
                GameObject r = Obj("ReviveCoop", null, typeof(SphereCollider));
                // Other players are detected within a 2 m trigger radius for reviving.
                r.GetComponent<SphereCollider>().isTrigger = true;
                r.GetComponent<SphereCollider>().radius = 2;
                var revive = C<ReviveCoop>(r);
                revive.canvasRevivendo = Obj("CanvasRevivendo", r.transform);
                Add<Slider>("Slider", revive.canvasRevivendo.transform);
                revive.sinalizacaoTrigger = Obj("Sinalizacao", r.transform);
                return r;
            });
        }

        // ---------------------------------------------------------------- weapons

        static GameObject ArmaInicial(int personagem) {
            switch (personagem) {
                // The pistol does 20 damage with 0.25 s between shots. It holds 12 rounds in a
                // magazine and 120 in total, which is ten magazines.
                case 0: return ArmaFogo<Pistola>("Pistola", "ARMAMENTO_PISTOLA", 20, 0.25f, 12, 120);
                case 1: return PrefabEspada();
                case 2: return PrefabCajado<Cajado>("Cajado", "ARMAMENTO_CAJADO", PrefabMagia<Magia>("MagiaCajado"),
                    PrefabMagia<MagiaExplosiva>("MagiaCajadoEspecial", typeof(Explosivo)));
                default: return PrefabLancador();
            }
        }

        // Every weapon the characters carry or can get, by its name key.
        public static Dictionary<string, GameObject> Armas() {
            // A new dictionary is built on each call, but every value comes from the cache.
            // "ARMAMENTO_PISTOLA" is therefore the same object as character 0's starting weapon.
            return new Dictionary<string, GameObject> {
                { "ARMAMENTO_PISTOLA", ArmaInicial(0) },
                { "ARMAMENTO_ESPADA", ArmaInicial(1) },
                { "ARMAMENTO_CAJADO", ArmaInicial(2) },
                { "ARMAMENTO_LANCADOR", ArmaInicial(3) },
                { "ARMAMENTO_ESPINGARDA", PrefabEspingarda("Espingarda", "ARMAMENTO_ESPINGARDA") },
                { "ARMAMENTO_RUNA", PrefabEspingarda("EspingardaRuna", "ARMAMENTO_RUNA") },
                { "ARMAMENTO_BESTA", PrefabBesta() },
                { "ARMAMENTO_BESTA_COMUM", ArmaFogo<BestaComum>("BestaComum", "ARMAMENTO_BESTA_COMUM", 45, 0.6f, 1, 30) },
                { "ARMAMENTO_CAJADO_FOGO", PrefabCajado<Cajado>("CajadoFogo", "ARMAMENTO_CAJADO_FOGO", PrefabMagia<MagiaFogo>("MagiaFogo"),
                    PrefabMagia<MagiaExplosiva>("MagiaFogoEspecial", typeof(ExplosivoFenda), PrefabFenda<FendaFogo>("FendaFogo"))) },
                { "ARMAMENTO_CAJADO_GELO", PrefabCajado<Cajado>("CajadoGelo", "ARMAMENTO_CAJADO_GELO", PrefabMagia<MagiaGelo>("MagiaGelo"),
                    PrefabMagia<MagiaExplosiva>("MagiaGeloEspecial", typeof(ExplosivoGelo))) },
                { "ARMAMENTO_CAJADO_ESFERAS", PrefabCajado<CajadoEsferas>("CajadoEsferas", "ARMAMENTO_CAJADO_ESFERAS", PrefabMagia<Magia>("MagiaEsferas"),
                    PrefabMagia<MagiaEsfera>("MagiaEsfera", typeof(Explosivo))) },
                { "ARMAMENTO_PRESENTE", PrefabArremesso("Presente", "ARMAMENTO_PRESENTE", PrefabBomba("BombaPresenteJogador", true, 80, true)) },
                { "ARMAMENTO_PIPOCA", PrefabArremesso("PipocaArma", "ARMAMENTO_PIPOCA", PrefabPipoca()) },
                { "ARMAMENTO_BOMBA", PrefabDrop() },
                { "ARMAMENTO_POCAO_VIDA", PrefabConsumivel<ConsumivelVida>("PocaoVidaArma", "ARMAMENTO_POCAO_VIDA") },
                { "ARMAMENTO_POCAO_MANA", PrefabConsumivel<ConsumivelMana>("PocaoManaArma", "ARMAMENTO_POCAO_MANA") },
            };
        }

        // A weapon's root: the weapon component with its view, name key, icon and crosshair.
        static T Arma<T>(string nome, string chave, params Type[] outros) where T : Arma {
            var go = Obj(nome, null, typeof(PhotonView));
            // Extra component types are attached before T, so the BoxCollider that Espada reads is
            // already in place.
            foreach (Type t in outros) Com(go, t);
            var a = C<T>(go);
            a.NOME_KEY = chave;
            a.icone = new Sprite { name = "Icone" + nome };
            a.spriteCrosshair = new Sprite { name = "Mira" + nome };
            a.armaRoot = go.transform;
            return a;
        }

        static GameObject ArmaFogo<T>(string nome, string chave, int dano, float tempo, int pente, int maximo) where T : ArmaFogo {
            return Asset(nome, () => MontarArmaFogo<T>(nome, chave, dano, tempo, pente, maximo).gameObject);
        }

        /// <summary>
        /// This method is not cached by itself, so each caller wraps it in Asset under the weapon's
        /// name.
        /// </summary>
        static T MontarArmaFogo<T>(string nome, string chave, int dano, float tempo, int pente, int maximo) where T : ArmaFogo {
            T a = Arma<T>(nome, chave);
            a.dano = dano;
            a.tempoAtaque = tempo;
            a.municaoPente = pente;
            a.municaoMaxima = maximo;
            a.hitParticle = Efeito("Impacto");
            // The tracer and shell prefabs are cached once and shared by every firearm. Each gets
            // its ParticleSystem or Rigidbody reference wired on itself.
            a.tracerParticle = Asset("Tracer", () => {
                GameObject t = Obj("Tracer", null, typeof(ParticleSystem), typeof(EffectTracer));
                t.GetComponent<EffectTracer>().particle = t.GetComponent<ParticleSystem>();
                return t;
            });
            a.muzzleParticle = Efeito("Disparo");
            a.capsulaObject = Asset("Capsula", () => {
                GameObject c = Obj("Capsula", null, typeof(Rigidbody), typeof(CapsulaTiro));
                c.GetComponent<CapsulaTiro>().rb = c.GetComponent<Rigidbody>();
                return c;
            });
            // Shots leave from a muzzle 0.6 m ahead of the weapon's root.
            a.muzzlePoint = Parte("Cano", a.gameObject, new Vector3(0, 0, 0.6f)).transform;
            a.tiroScreenShake = new ScreenShake();
            return a;
        }

        static GameObject PrefabEspingarda(string nome, string chave) {
            return Asset(nome, () => {
                // It does 15 damage with 6 shells per load and 60 in total. Two extra muzzles sit
                // 0.2 m to each side at the same depth.
                var a = MontarArmaFogo<TriShotgun>(nome, chave, 15, 0.6f, 6, 60);
                a.pontaArma2 = Parte("Cano2", a.gameObject, new Vector3(-0.2f, 0, 0.6f)).transform;
                a.pontaArma3 = Parte("Cano3", a.gameObject, new Vector3(0.2f, 0, 0.6f)).transform;
                return a.gameObject;
            });
        }

        static GameObject PrefabBesta() {
            return Asset("Besta", () => {
                // The crossbow holds one bolt per load. Its dart explodes 1.5 s after firing and
                // destroys itself.
                var a = MontarArmaFogo<Besta>("Besta", "ARMAMENTO_BESTA", 40, 0.8f, 1, 20);
                a.dardo = Asset("Dardo", () => {
                    var d = Add<DardoExplosivo>("Dardo");
                    Armar(d, true);
                    d.delayExplosao = 1.5f;
                    return d.gameObject;
                });
                return a.gameObject;
            });
        }

        static GameObject PrefabLancador() {
            return Asset("Lancador", () => {
                // The launcher's rocket is an exploding spell carrying ExplosivoFogo.
                var a = MontarArmaFogo<ArmaProjetil>("Lancador", "ARMAMENTO_LANCADOR", 30, 0.5f, 6, 48);
                a.projetil = PrefabMagia<MagiaExplosiva>("Foguete", typeof(ExplosivoFogo));
                return a.gameObject;
            });
        }

        static GameObject PrefabEspada() {
            return Asset("Espada", () => {
                // The blade trigger is 1.6 m long and centred 0.8 m ahead, so it spans z 0 to 1.6.
                var a = Arma<Espada>("Espada", "ARMAMENTO_ESPADA", typeof(AudioSource), typeof(ParticleSystem), typeof(MeshRenderer), typeof(BoxCollider));
                a.dano = 35;
                a.tempoAtaque = 0.4f;
                a.utilizaMunicao = false;
                a.utilizaPente = false;
                var lamina = a.GetComponent<BoxCollider>();
                lamina.isTrigger = true;
                lamina.center = new Vector3(0, 0, 0.8f);
                lamina.size = new Vector3(1, 1, 1.6f);
                // The sword's special is an Explosivo on the sword itself, with a 6 m range and 70
                // damage, and it does not destroy itself.
                var especial = Armar(C<Explosivo>(a.gameObject), false);
                especial.alcanceExplosao = 6;
                especial.danoExplosao = 70;
                a.clipIdSwings = new[] { 55, 56, 57 };
                a.particulasHit = Efeito("ImpactoEspada");
                a.trailRenderer = Parte("Rastro", a.gameObject, new Vector3(0, 0, 1), typeof(TrailRenderer)).GetComponent<TrailRenderer>();
                a.matHit = new Material { name = "Hit" };
                a.especialCombo = PrefabFenda<Fenda>("FendaEspada");
                a.hitScreenShake = new ScreenShake();
                a.comboScreenShake = new ScreenShake();
                return a.gameObject;
            });
        }

        static GameObject PrefabCajado<T>(string nome, string chave, GameObject magia, GameObject especial) where T : Cajado {
            return Asset(nome, () => {
                var a = Arma<T>(nome, chave, typeof(AudioSource));
                a.dano = 25;
                a.tempoAtaque = 0.5f;
                a.utilizaPente = false;
                a.utilizaMunicao = false;
                // Normal spells cost 10 mana and the special costs 50.
                a.manaMagia = 10;
                a.manaMagiaEspecial = 50;
                a.magiaProjetil = magia;
                a.magiaEspecialProjetil = especial;
                a.efeitoSegurando = Parte("Carregando", a.gameObject, Vector3.zero);
                a.efeitoEspecialPronto = Parte("EspecialPronto", a.gameObject, Vector3.zero);
                a.efeitoSegurando.SetActive(false);
                a.efeitoEspecialPronto.SetActive(false);
                a.tiroScreenShake = new ScreenShake();
                a.especialScreenShake = new ScreenShake();
                if (a is CajadoEsferas e) {
                    GameObject suporte = Parte("SuporteEsferas", a.gameObject, new Vector3(0, 0.5f, 0));
                    e.pivotEsferas = Parte("PivotEsferas", suporte, Vector3.zero).transform;
                    // The spheres sit 120° apart on a 1.5 m ring. i = 0 gives (0, 0, 1.5) and i =
                    // 1 gives about (1.30, 0, −0.75). They start hidden.
                    for (int i = 0; i < 3; i++) {
                        float ang = i * 2 * Mathf.PI / 3;
                        Parte("Esfera" + i, e.pivotEsferas.gameObject, new Vector3(Mathf.Sin(ang), 0, Mathf.Cos(ang)) * 1.5f).SetActive(false);
                    }
                }
                return a.gameObject;
            });
        }

        static GameObject PrefabArremesso(string nome, string chave, GameObject explosivo) {
            return Asset(nome, () => {
                var a = Arma<ArmaArremesso>(nome, chave);
                // Thrown weapons need no magazine and carry at most 5 throws.
                a.armamento = explosivo;
                a.utilizaPente = false;
                a.municaoMaxima = 5;
                a.tempoAtaque = 0.5f;
                return a.gameObject;
            });
        }

        static GameObject PrefabDrop() {
            return Asset("BombaDrop", () => {
                var a = Arma<ArmaDrop>("BombaDrop", "ARMAMENTO_BOMBA");
                // The dropped bomb does not explode on contact. It does 100 damage to enemies and
                // none to players.
                a.drop = PrefabBomba("BombaChao", false, 100, true);
                a.utilizaPente = false;
                a.municaoMaxima = 5;
                a.tempoAtaque = 0.5f;
                return a.gameObject;
            });
        }

        static GameObject PrefabConsumivel<T>(string nome, string chave) where T : Consumivel {
            return Asset(nome, () => {
                var a = Arma<T>(nome, chave);
                a.utilizaPente = false;
                a.municaoMaxima = 2;
                a.tempoAtaque = 0.5f;
                // Both potions restore 50 and carry at most 2 uses.
                if (a is ConsumivelVida v) v.quantidade = 50;
                if (a is ConsumivelMana m) m.quantidade = 50;
                return a.gameObject;
            });
        }

        // ---------------------------------------------------------------- projectiles and explosives

        // A projectile: a trigger sphere on a body that flies straight (set to fall only after a hit).
        static T MontarProjetil<T>(string nome, Projetil.Alvo alvo, int dano, params Type[] outros) where T : Projetil {
            var go = Obj(nome, null, typeof(Rigidbody), typeof(SphereCollider));
            foreach (Type t in outros) Com(go, t);
            // Gravity is off and the 0.3 m trigger sphere detects hits without bouncing off them.
            go.GetComponent<Rigidbody>().useGravity = false;
            go.GetComponent<SphereCollider>().isTrigger = true;
            go.GetComponent<SphereCollider>().radius = 0.3f;
            var p = C<T>(go);
            p.alvo = alvo;
            p.dano = dano;
            p.hitShake = new ScreenShake();
            return p;
        }

        static GameObject PrefabProjetil(string nome, Projetil.Alvo alvo, int dano) {
            return Asset(nome, () => MontarProjetil<Projetil>(nome, alvo, dano).gameObject);
        }

        // A player's spell (its damage comes from the weapon); an exploding one carries an explosive of the given kind.
        static GameObject PrefabMagia<T>(string nome, Type explosivo = null, GameObject efeito = null) where T : Magia {
            return Asset(nome, () => {
                // The explosive type, if any, is attached before the spell component. Spells get 0
                // damage here.
                T m = MontarProjetil<T>(nome, Projetil.Alvo.Inimigo, 0, explosivo != null ? new[] { explosivo } : new Type[0]);
                // An exploding spell bursts on the first enemy it meets.
                if (explosivo != null) m.atravessarInimigos = false;
                if (explosivo != null) Armar(m.GetComponent<Explosivo>(), true, efeito);
                if (m is MagiaFogo fogo) fogo.efeitoQueimando = Efeito("Queimando");
                if (m is MagiaGelo gelo) gelo.efeitoCongelado = Efeito("Congelado");
                // C attaches a separate PhotonView to MagiaEsfera spells.
                if (m is MagiaEsfera) C<PhotonView>(m.gameObject);
                return m.gameObject;
            });
        }

        // An explosive that hurts enemies, with its effect (a rift's prefab for ExplosivoFenda) and those of its kind.
        static Explosivo Armar(Explosivo e, bool autoDestruicao, GameObject efeito = null) {
            // The right side of ?? runs only when no effect is passed, so the shared Explosao
            // effect is built only when it is needed.
            e.efeitoExplosao = efeito ?? Efeito("Explosao");
            e.afetarInimigo = true;
            e.autoDestruicao = autoDestruicao;
            e.screenShake = new ScreenShake();
            if (e is ExplosivoFogo fogo) fogo.efeitoQueimando = Efeito("Queimando");
            if (e is ExplosivoGelo gelo) gelo.efeitoCongelado = Efeito("Congelado");
            return e;
        }

        // A rift: a trigger that hurts enemies entering it while it lasts (a kinematic body, so the physics reports them).
        static GameObject PrefabFenda<T>(string nome) where T : Fenda {
            return Asset(nome, () => {
                GameObject go = Obj(nome, null, typeof(Rigidbody), typeof(BoxCollider));
                // The box is centred 3 m ahead with a length of 6, so the rift covers 0 to 6 m in
                // front, 2 m wide and 1 m tall.
                go.GetComponent<Rigidbody>().isKinematic = true;
                var col = go.GetComponent<BoxCollider>();
                col.isTrigger = true;
                col.center = new Vector3(0, 0.5f, 3);
                col.size = new Vector3(2, 1, 6);
                var f = C<T>(go);
                f.duracao = 1.5f;
                if (f is FendaFogo fogo) fogo.efeitoQueimando = Efeito("Queimando");
                if (f is FendaGelo gelo) gelo.efeitoCongelado = Efeito("Congelado");
                return go;
            });
        }

        // A bomb: blinks and explodes after its time, or on touching anything but a player.
        static GameObject PrefabBomba(string nome, bool explodirAoColidir, int dano, bool afetaInimigo) {
            return Asset(nome, () => {
                GameObject go = Obj(nome, null, typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource), typeof(MeshRenderer));
                go.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                go.GetComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
                // Armar returns the component it received, so the cast back to Bomba holds. The
                // lines that follow then replace Armar's settings of who is affected.
                var b = (Bomba)Armar(C<Bomba>(go), true);
                b.explodirAoColidir = explodirAoColidir;
                b.danoExplosao = dano;
                b.afetarInimigo = afetaInimigo;
                b.afetarPlayer = !afetaInimigo;
                b.matPiscando = new Material { name = "Piscando" };
                b.screenShake = new ScreenShake();
                return go;
            });
        }

        static GameObject PrefabPipoca() {
            return Asset("Pipoca", () => {
                GameObject go = Obj("Pipoca", null, typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource), typeof(MeshRenderer));
                go.GetComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
                // Popcorn keeps Armar's setting that it affects enemies, and it does 60 damage.
                var b = (Pipoca)Armar(C<Pipoca>(go), true);
                b.danoExplosao = 60;
                b.matPiscando = new Material { name = "Piscando" };
                return go;
            });
        }
    }
}
