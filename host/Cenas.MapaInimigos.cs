// The map's enemies, loot and rune effects, as prefabs.
using System;
using Photon.Pun;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Host.Montagem;

namespace Host {
    public static partial class Cenas {
        // The kinds InimigoManager spawns, with their pool sizes and their chances from their first round.
        static Inimigo[] TiposInimigos(Transform pai) {
            return new[] {
                TipoInimigo(pai, PrefabInimigo("Pomba"), 12, 10, 10, 1),
                TipoInimigo(pai, PrefabInimigo("PombaAtiradora"), 6, 1, 6, 1),
                TipoInimigo(pai, PrefabInimigo("PombaGigante"), 4, 0.5f, 4, 1),
                TipoInimigo(pai, PrefabInimigo("PombaBombardeira"), 4, 0.5f, 4, 1),
                TipoInimigo(pai, PrefabInimigo("Besouro"), 4, 0.5f, 3, 1),
                TipoInimigo(pai, PrefabPombaExplosiva<InimigoExplosivo>("PombaExplosiva", 30), 4, 0.5f, 3, 2),
            };
        }

        /// <summary>
        /// Each kind becomes a component on its own child of pai, named after the prefab, and holds
        /// the values InimigoManager reads for that kind.
        /// </summary>
        static Inimigo TipoInimigo(Transform pai, GameObject prefab, int pool, float probabilidade, float maxima, int round) {
            var i = Add<Inimigo>(prefab.name, pai);
            i.prefab = prefab;
            i.poolSize = pool;
            i.probabilidadeBase = probabilidade;
            i.probabilidadeMaxima = maxima;
            i.round = round;
            return i;
        }

        // The body of a player, an enemy or a nest: its box collider standing on the ground, 2 m high.
        static BoxCollider Corpo(GameObject go) {
            // The BoxCollider must already be on the object because every caller lists it in Obj's
            // types. Centring it at y 1 with height 2 makes it span y 0 to 2, so the pivot sits at
            // the feet.
            var corpo = go.GetComponent<BoxCollider>();
            corpo.center = new Vector3(0, 1, 0);
            corpo.size = new Vector3(1, 2, 1);
            return corpo;
        }

        // An enemy: its body (shootable), the trigger of its reach, a nav agent, health, movement and attack of its kind, and
        // the clips' events of its death (effects, then back to the pool) and of its ranged attack.
        static GameObject PrefabInimigo(string nome) {
            // The builder runs only the first time a name is asked for, so every spawn of a kind
            // shares one prefab. The Besourinho built for the nest is cached the same way.
            return Asset(nome, () => {
                GameObject e = Obj(nome, null, typeof(Animator), typeof(NavMeshAgent), typeof(PhotonView), typeof(BoxCollider),
                    typeof(SphereCollider), typeof(LootDrop));
                e.tag = "Inimigo";
                e.layer = Atiravel;
                Corpo(e);
                // Melee enemies stop short of the player, within their reach.
                e.GetComponent<NavMeshAgent>().stoppingDistance = 1.2f;
                // The reach sphere shares the body's centre and is a trigger, so it detects
                // players within 1 m without blocking them.
                var alcance = e.GetComponent<SphereCollider>();
                alcance.isTrigger = true;
                alcance.center = new Vector3(0, 1, 0);
                alcance.radius = 1;

                var vida = Vida(e);
                vida.nome = nome;
                vida.altura = 1;

                var loot = e.GetComponent<LootDrop>();
                // Names and weights are read index by index, so both arrays must stay the same
                // length. The weights add up to 100, so RunaLoot has 1 chance in 100 and Dinheiro
                // has 35.
                loot.nomeItens = new[] { "", "Dinheiro", "PocaoVida", "PocaoMana", "CaixaMunicao", "RunaLoot" };
                loot.probabilidades = new[] { 40f, 35f, 8f, 8f, 8f, 1f };

                MovimentoInimigo mov;
                // The attack and movement are chosen by name. Pomba, Besouro, Besourinho and any
                // other name fall to the default case.
                switch (nome) {
                    case "PombaAtiradora":
                        var atirar = C<AtaqueRanged>(e);
                        // The projectile is cached by name, so all shooters share one prefab. It
                        // is built with 15 damage, and the attack's own dano is set separately
                        // below.
                        atirar.projetil = Asset("ProjetilPomba", () => {
                            var p = MontarProjetil<Projetil>("ProjetilPomba", Projetil.Alvo.Jogador, 15);
                            p.velocidade = 15;
                            p.transform.position = new Vector3(0, 1.2f, 0);
                            return p.gameObject;
                        });
                        atirar.tempoAtaque = 2;
                        atirar.dano = 10;
                        // No MovimentoRanged is added here, so this expects one to be on the
                        // object once AtaqueRanged is added.
                        mov = e.GetComponent<MovimentoRanged>();
                        break;
                    case "PombaBombardeira":
                        var arremessar = C<AtaqueArremesso>(e);
                        // PrefabBomba's arguments give a bomb that explodes on contact, does 20
                        // damage and hits players rather than enemies, because afetarPlayer is the
                        // opposite of afetaInimigo.
                        arremessar.bomba = PrefabBomba("BombaPomba", true, 20, false);
                        arremessar.tempoAtaque = 3;
                        arremessar.dano = 20;
                        mov = C<MovimentoRanged>(e);
                        ((MovimentoRanged)mov).distanciaParada = 12;
                        break;
                    case "PombaGigante":
                        // At twice the scale, its body and reach sphere double as well, so the
                        // stopping distance rises to 2 to keep it within reach.
                        mov = C<MovimentoGuarda>(e);
                        var bicada = C<AtaqueInimigo>(e);
                        bicada.dano = 20;
                        bicada.tempoDeAtaque = 1.5f;
                        vida.vidaMaximaMult = 3;
                        e.GetComponent<NavMeshAgent>().stoppingDistance = 2;
                        vida.pontuacao = 60;
                        e.transform.localScale = new Vector3(2, 2, 2);
                        break;
                    default:
                        // Besourinho relies on this default AtaqueInimigo when its damage is set
                        // further down.
                        mov = C<MovimentoInimigo>(e);
                        C<AtaqueInimigo>(e).tempoDeAtaque = 1;
                        break;
                }
                mov.blobShadow = Parte("Sombra", e, Vector3.zero);
                // Movement state is synced through the PhotonView only when the chosen movement
                // implements IPunObservable.
                if (mov is IPunObservable) e.GetComponent<PhotonView>().ObservedComponents.Add(mov);
                var anim = e.GetComponent<Animator>();
                // Within the Die clip, the events at 0.3 and 0.8 of the clip run the death effects
                // before Destruir returns the enemy to its pool.
                anim.AddEvent("Die", "EfeitosMorte", 0.3f);
                anim.AddEvent("Die", "Destruir", 0.8f);
                anim.AddEvent("Ataque", "Atacar", 0.3f);
                // These overrides run after the switch, so the beetles keep their default movement
                // and attack. Besouro's only loot entry becomes the nest.
                if (nome == "Besouro") {
                    loot.nomeItens = new[] { "Ninho" };
                    loot.probabilidades = new[] { 1f };
                } else if (nome == "Besourinho") {
                    // Besourinho is half size with 0.3 of the base life, 5 points and 5 damage. It
                    // does not report its death and shows no HUD.
                    e.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                    vida.pombaFilhote = true;
                    vida.comunicarInimigoMorto = false;
                    vida.usaHUD = false;
                    vida.vidaMaximaMult = 0.3f;
                    vida.pontuacao = 5;
                    e.GetComponent<AtaqueInimigo>().dano = 5;
                    loot.nomeItens = new[] { "" };
                    loot.probabilidades = new[] { 1f };
                }
                return e;
            });
        }

        // An enemy's life: its body that shakes and flashes when hit, and the feathers of a hit and of its death.
        static VidaInimigo Vida(GameObject e) {
            // The Corpo child both shakes and flashes, so the same SkinnedMeshRenderer serves as
            // the shaken transform and the flashed mesh.
            var vida = C<VidaInimigo>(e);
            vida.shakeTransform = Parte("Corpo", e, Vector3.zero, typeof(SkinnedMeshRenderer)).transform;
            vida.skinnedMeshRender = vida.shakeTransform.GetComponent<SkinnedMeshRenderer>();
            // Empty arrays are used instead of null, so code looping over them finds no extra
            // meshes or triggers.
            vida.meshRenders = new MeshRenderer[0];
            vida.meshesDanificadas = new MeshRenderer[0];
            vida.triggersVida = new int[0];
            vida.materialDano = new Material { name = "Dano" };
            vida.particulasHit = Efeito("PenasHit");
            vida.particulasMorto = Efeito("PenasMorte");
            return vida;
        }

        // The nest a beetle leaves: it loses life over time and hatches young (not counted in the round) while it lasts.
        static GameObject PrefabNinho() {
            // The nest has no NavMeshAgent, so it stays where it drops. It still uses the enemy
            // tag and shootable layer so shots can hurt it.
            return Asset("Ninho", () => {
                GameObject n = Obj("Ninho", null, typeof(Animator), typeof(PhotonView), typeof(BoxCollider), typeof(LootDrop));
                n.tag = "Inimigo";
                n.layer = Atiravel;
                Corpo(n);
                var vida = Vida(n);
                // Because it does not report its death, destroying the nest does not count as an
                // enemy killed.
                vida.comunicarInimigoMorto = false;
                vida.usaHUD = false;
                vida.vidaMaximaMult = 2;
                n.GetComponent<LootDrop>().nomeItens = new[] { "" };
                n.GetComponent<LootDrop>().probabilidades = new[] { 1f };
                n.GetComponent<Animator>().AddEvent("Die", "Destruir", 0.5f);
                var ninho = C<Ninho>(n);
                ninho.tempoSpawn = 2;
                // The canvas sits 2 m up, at the top of the body, and holds the slider that shows
                // the nest's life.
                ninho.canvas = Parte("Canvas", n, new Vector3(0, 2, 0));
                ninho.vidaSlider = Add<Slider>("VidaNinho", ninho.canvas.transform);
                // Requesting Besourinho here builds that prefab through PrefabInimigo's name
                // overrides the first time.
                ninho.inimigo = PrefabInimigo("Besourinho");
                return n;
            });
        }

        static GameObject PrefabInimigoHUD() {
            return Asset("InimigoHUD", () => {
                var hud = Add<InimigoHUD>("InimigoHUD");
                hud.balaoDialogo = Obj("Balao", hud.transform);
                hud.textoDialogo = Add<Text>("Fala", hud.balaoDialogo.transform);
                // The pop-in curve is linear from 0 to 1 over one unit of time.
                hud.curvaPopIn = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
                return hud.gameObject;
            });
        }

        // ---------------------------------------------------------------- loot

        static void PrefabsLoot(LootManager loot) {
            // The item order matches the names LootDrop uses, and poolSizes below is read by the
            // same index, giving 10 Dinheiro and 2 Ninho, for example.
            loot.itens = new[] {
                PrefabLoot<Dinheiro>("Dinheiro", l => l.moedas = 50),
                PrefabLoot<PocaoVida>("PocaoVida", l => l.quantidade = 20),
                PrefabLoot<PocaoMana>("PocaoMana", l => l.quantidade = 20),
                PrefabLoot<CaixaMunicao>("CaixaMunicao", l => { }),
                PrefabLoot<RunaLoot>("RunaLoot", l => {
                    // The ids skip 7, and their equal weights give each of the eight runes a
                    // chance of 1 in 8.
                    l.ids = new[] { 0, 1, 2, 3, 4, 5, 6, 8 };
                    l.probabilidades = new[] { 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f };
                }),
                PrefabNinho(),
            };
            loot.poolSizes = new[] { 10, 4, 4, 4, 2, 2 };
            // The array covers every item, but the loop stops before the last one, the nest, so
            // its slot stays null and only pickups get floating text.
            loot.textoItens = new GameObject[loot.itens.Length];
            for (int i = 0; i < loot.itens.Length - 1; i++) {
                // The text prefab's name matches the nomeTextoLoot that PrefabLoot sets, for
                // example "TextoDinheiro". Because texto is declared inside the loop, each lambda
                // captures its own value.
                string texto = "Texto" + loot.itens[i].name;
                loot.textoItens[i] = Asset(texto, () => Add<TextoLoot>(texto).gameObject);
            }
        }

        // A pickup floating half a unit up (its pool reuses that as the offset from the drop point), with its floating text.
        static GameObject PrefabLoot<T>(string nome, Action<T> ajustar) where T : Loot {
            return Asset(nome, () => {
                GameObject go = Obj(nome, null, typeof(PhotonView));
                go.transform.position = new Vector3(0, 0.5f, 0);
                var l = C<T>(go);
                // No collider type is passed to Obj, so this uses whichever Collider is present
                // once T has been added.
                go.GetComponent<Collider>().isTrigger = true;
                l.meshRenderer = Parte("Modelo", go, Vector3.zero, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
                l.tempoPickup = 10;
                l.nomeTextoLoot = "Texto" + nome;
                // ajustar runs last, so it can override any of the defaults set above.
                ajustar(l);
                return go;
            });
        }

        // ---------------------------------------------------------------- runes

        // The effect prefabs RunaManager instantiates from Resources/Runas/<Referencia>.
        static void PrefabsRunas() {
            // Each rune effect is registered under its Resources path. Prefab returns the
            // component so one value can be set on it.
            Prefab<RunaVida>("Runas/RunaVida").acrescimoVida = 20;
            Prefab<RunaVelocidade>("Runas/RunaVelocidade").acrescimoVelocidade = 1;
            Prefab<RunaIma>("Runas/RunaIma");
            Prefab<RunaPontos>("Runas/RunaPontos");
            Prefab<RunaPromocao>("Runas/RunaPromocao");
            Prefab<RunaMunicaoInfinita>("Runas/RunaMunicaoInfinita");
            Prefab<RunaRessurreicao>("Runas/RunaRessurreicao");
            // RunaArma goes through Asset because it needs a weapon. It shares the cached
            // EspingardaRuna with the ARMAMENTO_RUNA entry in Armas.
            Asset("Runas/RunaArma", () => {
                var r = Add<RunaArma>("Runas/RunaArma");
                r.arma = PrefabEspingarda("EspingardaRuna", "ARMAMENTO_RUNA");
                return r.gameObject;
            });
        }
    }
}
