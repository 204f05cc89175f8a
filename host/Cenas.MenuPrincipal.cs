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
                p.renderers = new Renderer[] { Add<SkinnedMeshRenderer>("Modelo", p.transform) };
                selecaoPersonagem.personagens[i] = p;
            }
            var skins = personagensObj.GetComponent<SkinSelection>();
            skins.characters = System.Array.ConvertAll(selecaoPersonagem.personagens, p => p.gameObject);
            skins.startButtons = new GameObject[0];
            skins.skinSlotTemplate = Prefab<SkinSlot>("SkinSlot");
            skins.buttonBuy = Ui("SkinComprar", canvas.transform, typeof(Button), typeof(UIBeautify)).GetComponent<Button>();

            var leaderboard = Add<Leaderboard>("Ranking", canvas.transform);
            leaderboard.registroTemplate = Prefab<LeaderboardRegistro>("LeaderboardRegistro");

            Lobby lobby = Lobby(menu, selecaoPersonagem, selecaoMapa, inventario, canvas.transform);
            menu.lobby = lobby;

            Opcoes opcoes = Object.FindObjectOfType<Opcoes>();
            // The tabs (lore, lobby, ranking), cycled with NextTab and PreviousTab.
            GameObject abas = Ui("Abas", canvas.transform, typeof(NavigationTab), typeof(ToggleGroup), typeof(CanvasGroup));
            var nav = abas.GetComponent<NavigationTab>();
            nav.canvasGroup = abas.GetComponent<CanvasGroup>();
            nav.overlayMenu = opcoes.canvas.gameObject;
            nav.joystickIndicators = new GameObject[0];
            GameObject historia = Ui("Historia", canvas.transform);
            Rotulo(historia, "LOBBY_HISTORIA");
            GameObject[] paineis = { historia, lobby.entriesPanel, leaderboard.gameObject };
            string[] chaves = { "LOBBY_HISTORIA", "LOBBY_TITULO", "MENU_RANKING" };
            nav.tabs = new Toggle[paineis.Length];
            for (int i = 0; i < paineis.Length; i++) {
                int k = i;
                Toggle t = Ui("Aba" + paineis[i].name, abas.transform, typeof(Toggle), typeof(UITab)).GetComponent<Toggle>();
                t.group = abas.GetComponent<ToggleGroup>();
                t.isOn = i == 0;
                var visivel = Com(paineis[i], typeof(CanvasGroup)) as CanvasGroup;
                visivel.alpha = i == 0 ? 1 : 0;
                t.onValueChanged.AddListener(v => { nav.UpdateCurrent(k); visivel.alpha = v ? 1 : 0; visivel.blocksRaycasts = v; });
                Rotulo(t.gameObject, chaves[i]);
                nav.tabs[i] = t;
            }
            lobby.navigationTab = nav;
            lobby.loreTab = nav.tabs[0];
            lobby.lobbyTab = nav.tabs[1];

            // Every reference the builder did not set is a child holding what its field asks for.
            foreach (Component c in new Component[] { menu, selecaoPersonagem, skins, selecaoMapa, lojaRunas, inventario, leaderboard, lobby })
                Preencher(c);

            // The lists scroll their slots' panel.
            lojaRunas.smartScroll.GetComponent<ScrollRect>().content = (RectTransform)lojaRunas.slotPanel;
            inventario.smartScroll.GetComponent<ScrollRect>().content = inventario.slotPanel.GetComponent<RectTransform>();
            skins.smartScroll.GetComponent<ScrollRect>().content = skins.slotsPanel.GetComponent<RectTransform>();

            selecaoPersonagem.botaoConfirmar.name = "PersonagemConfirmar";
            selecaoPersonagem.botaoDesbloquear.name = "PersonagemDesbloquear";
            selecaoPersonagem.botaoProximo.name = "PersonagemProximo";
            selecaoPersonagem.botaoAnterior.name = "PersonagemAnterior";
            selecaoMapa.botaoConfirmar.name = "MapaConfirmar";
            selecaoMapa.botaoDesbloquear.name = "MapaDesbloquear";
            selecaoMapa.botaoProximo.name = "MapaProximo";
            selecaoMapa.botaoAnterior.name = "MapaAnterior";

            // The menu's buttons, wired as the inspector wires them, with their labels.
            Transform botoes = Ui("Botoes", canvas.transform).transform;
            GameObject jogar = Ui("Jogar", botoes, typeof(MultiImageButton), typeof(ButtonEffect));
            jogar.GetComponent<Button>().onClick.AddListener(() => { menu.SetMultiplayer(false); selecaoPersonagem.AbrirSelecaoPersonagem(false); });
            menu.botaoJogar = jogar;
            var grupo = Add<BotaoGrupo>("Dica", jogar.transform);
            grupo.botaoTeclado = Ui("Teclado", grupo.transform);
            grupo.botaoJoystick = Ui("Joystick", grupo.transform);
            Rotulo(jogar, "MENU_JOGAR");
            Rotulo(Botao("Online", botoes, () => { menu.SetMultiplayer(true); menu.Jogar(); }), "MENU_ONLINE");
            Rotulo(Botao("Loja", botoes, lojaRunas.AbrirLoja), "MENU_LOJA");
            Rotulo(Botao("Opcoes", botoes, () => opcoes.ToggleMenuOpcoes(true)), "MENU_OPCOES");
            var sair = Ui("Sair", botoes, typeof(Button), typeof(ButtonEffect), typeof(QuitGame)).GetComponent<QuitGame>();
            sair.GetComponent<Button>().onClick.AddListener(sair.FecharJogo);
            Rotulo(sair.gameObject, "MENU_SAIR");
            var link = Ui("Link", botoes, typeof(Button), typeof(Link)).GetComponent<Link>();
            link.GetComponent<Button>().onClick.AddListener(link.OpenFacebook);
            Add<ToggleCursor>("Cursor").cursorMenu = new Texture2D();

            Ligar(selecaoPersonagem.botaoProximo, selecaoPersonagem.SelecionarProximo);
            Ligar(selecaoPersonagem.botaoAnterior, selecaoPersonagem.SelecionarAnterior);
            Ligar(selecaoPersonagem.botaoConfirmar, () => { selecaoPersonagem.FecharSelecaoPersonagem(true); selecaoMapa.AbrirSelecaoMapa(true); });
            Ligar(selecaoPersonagem.botaoDesbloquear, selecaoPersonagem.Desbloquear);
            Rotulo(selecaoPersonagem.botaoConfirmar, "MENU_CONFIRMAR");
            GameObject voltar = Botao("PersonagemVoltar", selecaoPersonagem.canvas.transform, () => {
                selecaoPersonagem.FecharSelecaoPersonagem(false);
                menu.PosicionarCamera(0);
            });
            var navVoltar = voltar.AddComponent<NavigationButton>();
            navVoltar.actionName = "Cancel";
            navVoltar.overlayMenu = opcoes.canvas.gameObject;
            Rotulo(voltar, "MENU_VOLTAR");
            Add<UISelectOnEnable>("Selecao", selecaoPersonagem.canvas.transform).selectable = selecaoPersonagem.botaoConfirmar;
            Ligar(selecaoMapa.botaoProximo, selecaoMapa.SelecionarProximo);
            Ligar(selecaoMapa.botaoAnterior, selecaoMapa.SelecionarAnterior);
            Ligar(selecaoMapa.botaoConfirmar, () => { selecaoMapa.Confirmar(); menu.Jogar(); });
            Ligar(selecaoMapa.botaoDesbloquear, selecaoMapa.Desbloquear);
            Rotulo(selecaoMapa.botaoConfirmar.gameObject, "MENU_CONFIRMAR");

            // The options list scrolls to the picker selected with the gamepad.
            var rolagem = Add<SmartScroll>("Rolagem", opcoes.canvas.transform);
            rolagem.GetComponent<ScrollRect>().content = Ui("Conteudo", rolagem.transform).GetComponent<RectTransform>();
            foreach (Component c in new Component[] { opcoes.dropdownIdioma, opcoes.toggleAutoAim }) {
                c.transform.SetParent(rolagem.GetComponent<ScrollRect>().content, false);
                c.gameObject.AddComponent<SmartScrollSelectable>().smartScroll = rolagem;
            }
            var debug = Add<DebugLocalizedText>("DebugLocalizedText");
            debug.canvases = new[] { canvas.transform };

            // Panels that the scene keeps hidden until their menu opens them.
            foreach (GameObject g in new[] { selecaoPersonagem.canvas, selecaoMapa.canvas, lojaRunas.canvas, skins.skinPanel,
                lobby.panelMatchSelection, lobby.panelMapSelection, leaderboard.msgErro })
                g.SetActive(false);
        }

        // A label of the menu: a Text child whose IdiomaText shows the key's text in the current language.
        static Text Rotulo(GameObject pai, string chave) {
            var texto = Ui("Texto", pai.transform, typeof(IdiomaText)).GetComponent<Text>();
            texto.GetComponent<IdiomaText>().KEY = chave;
            return texto;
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
