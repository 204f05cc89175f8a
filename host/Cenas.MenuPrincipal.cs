// The MenuPrincipal scene: the persistent managers, the menu with its camera views, and its panels.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.Montagem;

namespace Host {
    public static partial class Cenas {
        public static void MenuPrincipal() {
            Gerenciadores();
            var es = Add<EventSystem>("EventSystem");
            var camera = Add<Camera>("Main Camera");
            camera.tag = "MainCamera";
            GameObject canvas = Ui("Canvas", null, typeof(CanvasScaler));

            var menu = Add<MenuPrincipal>("MenuPrincipal");
            menu.cameraPrincipal = camera.transform;
            menu.eventSystem = es;
            menu.transformNavegacoes = Pontos("Navegacao", 9);
            menu.indexCarregandoMapa = 8;
            menu.transformsPersonagens = Pontos("FocoPersonagem", Personagens.Length);
            menu.transitionEffect = Preencher(Add<TransitionEffect>("TransitionEffect", canvas.transform));
            menu.transitionEffect.canvasGroup = menu.transitionEffect.gameObject.AddComponent<CanvasGroup>();
            menu.carregandoDisplay = Ui("CarregandoDisplay", canvas.transform);
            menu.carregandoDisplay.SetActive(false);
            var dialogo = Preencher(Add<DialogoManager>("Dicas", menu.carregandoDisplay.transform));
            dialogo.KEY = "LOADING_DICAS";
            dialogo.iniciarAuto = false;
            menu.dialogosCarregando = new[] { dialogo };
            var loadLevel = Preencher(Add<LoadLevel>("LoadLevel"));
            loadLevel.transitionEffect = menu.transitionEffect;

            Add<MoedaManager>("MoedaManager");
            menu.moedaDisplay = Add<UIBeautify>("MoedaDisplay", canvas.transform);
            Add<Text>("SaldoJogador", menu.moedaDisplay.transform).tag = "SaldoJogador";

            // Character selection, with the skins on the same object (SkinSelection reads ICharacterSelection there).
            GameObject personagensObj = Obj("Personagens", null, typeof(SelecaoPersonagem), typeof(SkinSelection));
            var selecaoPersonagem = personagensObj.GetComponent<SelecaoPersonagem>();
            selecaoPersonagem.menuPrincipal = menu;
            selecaoPersonagem.pivots = Pontos("PivotPersonagem", Personagens.Length);
            menu.selecaoPersonagem = selecaoPersonagem;

            var selecaoMapa = Add<SelecaoMapa>("SelecaoMapa");
            selecaoMapa.menuPrincipal = menu;
            selecaoMapa.mapasParent = Obj("Mapas").transform;
            selecaoMapa.mapas = new Mapa[Mapas.Length];
            for (int i = 0; i < Mapas.Length; i++) {
                Mapa m = Preencher(Add<Mapa>(Mapas[i], selecaoMapa.mapasParent));
                m.NOME_KEY = Mapas[i];
                m.idiomaKey = "MAPA_" + (i + 1);
                m.REQUISITO_KEY = i == 0 ? "" : Mapas[i - 1];
                m.desbloqueado = i == 0;
                m.preco = 1000 * i;
                selecaoMapa.mapas[i] = m;
            }

            var inventario = Obj("InventarioRunas", null, typeof(RunaDatabase), typeof(InventarioRunas)).GetComponent<InventarioRunas>();
            inventario.eventSystem = es;
            inventario.selecaoPersonagem = selecaoPersonagem;
            inventario.inventarioSlot = Prefab<RunaSlot>("RunaSlot");
            inventario.slotsSelecao = Slots("SlotSelecao", 3);
            inventario.slotsSelecaoLore = Slots("SlotSelecaoLore", 3);
            inventario.avatares = Objetos("AvatarInventario", Personagens.Length);

            var lojaRunas = Obj("LojaRunas", null, typeof(RunaDatabase), typeof(LojaRunas)).GetComponent<LojaRunas>();
            lojaRunas.menuPrincipal = menu;
            lojaRunas.eventSystem = es;
            lojaRunas.lojaSlot = Prefab<RunaLojaSlot>("RunaLojaSlot");
            lojaRunas.avatares = Objetos("Avatar", Personagens.Length);

            selecaoPersonagem.personagens = new Personagem[Personagens.Length];
            for (int i = 0; i < Personagens.Length; i++) {
                Personagem p = Preencher(Add<Personagem>(Personagens[i], selecaoPersonagem.pivots[i]));
                p.idPersonagem = i;
                p.NOME_KEY = p.idiomaKey = Personagens[i];
                p.desbloqueado = i == 0;
                p.secreto = i == 3;
                p.preco = 1500 * i;
                p.lojaRunas = lojaRunas;
                selecaoPersonagem.personagens[i] = p;
            }
            var skins = personagensObj.GetComponent<SkinSelection>();
            skins.characters = System.Array.ConvertAll(selecaoPersonagem.personagens, p => p.gameObject);
            skins.startButtons = new GameObject[0];
            skins.skinSlotTemplate = Prefab<SkinSlot>("SkinSlot");

            var leaderboard = Add<Leaderboard>("Leaderboard", canvas.transform);
            leaderboard.registroTemplate = Prefab<LeaderboardRegistro>("LeaderboardRegistro");

            var lobby = Add<Lobby>("Lobby");
            lobby.network = Add<NetworkManager>("NetworkManager");
            lobby.network.lobby = lobby;
            lobby.selecaoPersonagem = selecaoPersonagem;
            lobby.selecaoMapa = selecaoMapa;
            lobby.inventario = inventario;
            lobby.menuPrincipal = menu;
            lobby.eventSystem = es;
            lobby.maps = selecaoMapa.mapas;
            lobby.characters = Objetos("PersonagemLobby", Personagens.Length);
            lobby.entries = new LobbyEntry[lobby.maxPlayers];
            for (int i = 0; i < lobby.entries.Length; i++) lobby.entries[i] = Preencher(Add<LobbyEntry>("LobbyEntry" + i, canvas.transform));
            menu.lobby = lobby;

            // Every reference the builder did not set is a child holding what its field asks for.
            foreach (Component c in new Component[] { menu, selecaoPersonagem, skins, selecaoMapa, lojaRunas, inventario, leaderboard, lobby })
                Preencher(c);

            // The menu's buttons, wired as the inspector wires them.
            Transform botoes = Ui("Botoes", canvas.transform).transform;
            menu.botaoJogar = Botao("Jogar", botoes, () => { menu.SetMultiplayer(false); selecaoPersonagem.AbrirSelecaoPersonagem(false); });
            Botao("Online", botoes, () => { menu.SetMultiplayer(true); menu.Jogar(); });
            Botao("Loja", botoes, lojaRunas.AbrirLoja);
            Botao("Opcoes", botoes, () => Object.FindObjectOfType<Opcoes>().ToggleMenuOpcoes(true));
            Obj("Sair", botoes, typeof(Button), typeof(QuitGame)).GetComponent<Button>().onClick.AddListener(() => Object.FindObjectOfType<QuitGame>().FecharJogo());
            Obj("Link", botoes, typeof(Button), typeof(Link)).GetComponent<Button>().onClick.AddListener(() => Object.FindObjectOfType<Link>().OpenFacebook());
            Ligar(selecaoPersonagem.botaoProximo, selecaoPersonagem.SelecionarProximo);
            Ligar(selecaoPersonagem.botaoAnterior, selecaoPersonagem.SelecionarAnterior);
            Ligar(selecaoPersonagem.botaoConfirmar, () => { selecaoPersonagem.FecharSelecaoPersonagem(true); selecaoMapa.AbrirSelecaoMapa(true); });
            Ligar(selecaoPersonagem.botaoDesbloquear, selecaoPersonagem.Desbloquear);
            Ligar(selecaoMapa.botaoProximo, selecaoMapa.SelecionarProximo);
            Ligar(selecaoMapa.botaoAnterior, selecaoMapa.SelecionarAnterior);
            Ligar(selecaoMapa.botaoConfirmar, () => { selecaoMapa.Confirmar(); menu.Jogar(); });
            Ligar(selecaoMapa.botaoDesbloquear, selecaoMapa.Desbloquear);
        }

        static Transform[] Pontos(string nome, int n) {
            var r = new Transform[n];
            for (int i = 0; i < n; i++) {
                r[i] = Obj(nome + i).transform;
                r[i].position = new Vector3(i * 10, 2, -10);
            }
            return r;
        }

        static GameObject[] Objetos(string nome, int n) {
            var r = new GameObject[n];
            for (int i = 0; i < n; i++) r[i] = Obj(nome + i);
            return r;
        }

        static RunaSlot[] Slots(string nome, int n) {
            var r = new RunaSlot[n];
            for (int i = 0; i < n; i++) r[i] = Preencher(Add<RunaSlot>(nome + i));
            return r;
        }

        static GameObject Botao(string nome, Transform pai, UnityAction acao) {
            GameObject b = Ui(nome, pai, typeof(Button));
            b.GetComponent<Button>().onClick.AddListener(acao);
            return b;
        }

        static void Ligar(Component c, UnityAction acao) { Ligar(c.gameObject, acao); }
        static void Ligar(GameObject go, UnityAction acao) { Com(go, typeof(Button)).GetComponent<Button>().onClick.AddListener(acao); }
    }
}
