// The MenuPrincipal scene: the persistent managers, the menu with its camera views, and its panels.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.Montagem;

namespace Host {
    public static partial class Cenas {
        /// <summary>
        /// Builds the main menu scene in a fixed order: the camera and effects, then each screen,
        /// then one Preencher pass over the controllers, then the button wiring, and finally hiding
        /// the panels. Several steps read references made earlier. Lobby needs the selection
        /// screens and the inventory. The tabs need lobby.entriesPanel. The wiring needs the
        /// buttons that Selecao set.
        /// </summary>
        public static void MenuPrincipal() {
            Gerenciadores();
            var es = Add<EventSystem>("EventSystem");
            var camera = Add<Camera>("Main Camera");
            // The MainCamera tag is what lets Unity's Camera.main resolve to this camera.
            camera.tag = "MainCamera";
            // The options' effects: anti-aliasing and the post-processing volume on the camera, vegetation on the terrain.
            var efeitos = Add<PostProcessVolume>("PostProcessVolume");
            // A fresh profile with three effect settings, which the PostProcessOptions on the
            // camera gets as its volume.
            efeitos.profile = new PostProcessProfile();
            efeitos.profile.AddSettings<AmbientOcclusion>();
            efeitos.profile.AddSettings<Bloom>();
            efeitos.profile.AddSettings<MotionBlur>();
            Com(camera.gameObject, typeof(PostProcessLayer));
            ((PostProcessOptions)Com(camera.gameObject, typeof(PostProcessOptions))).volume = efeitos;
            Obj("Terreno", null, typeof(Terrain), typeof(TerrainOptions));
            GameObject canvas = Ui("Canvas", null, typeof(CanvasScaler));

            var menu = Add<MenuPrincipal>("MenuPrincipal");
            menu.cameraPrincipal = camera.transform;
            menu.eventSystem = es;
            // Nine navigation points named Navegacao0 to Navegacao8, so index 8 below is the last
            // of them.
            menu.transformNavegacoes = Pontos("Navegacao", 9);
            // The loading view uses the last navigation point, index 8 of the nine made above.
            // Changing the count passed to Pontos means changing this index too.
            menu.indexCarregandoMapa = 8;
            // One focus point for each character, in the same order as Personagens, so a
            // character's index picks its point.
            menu.transformsPersonagens = Pontos("FocoPersonagem", Personagens.Length);
            menu.transitionEffect = Preencher(Add<TransitionEffect>("TransitionEffect", canvas.transform));
            // The CanvasGroup is added after the TransitionEffect exists and is assigned by hand,
            // because the effect is filled before the group is there.
            menu.transitionEffect.canvasGroup = menu.transitionEffect.gameObject.AddComponent<CanvasGroup>();
            menu.carregandoDisplay = Ui("CarregandoDisplay", canvas.transform);
            // The loading display starts hidden, along with the tips dialog made under it.
            menu.carregandoDisplay.SetActive(false);
            var dialogo = Preencher(Add<DialogoManager>("Dicas", menu.carregandoDisplay.transform));
            dialogo.KEY = "LOADING_DICAS";
            menu.dialogosCarregando = new[] { dialogo };
            var loadLevel = Preencher(Add<LoadLevel>("LoadLevel"));
            // LoadLevel reuses the menu's transition effect rather than getting its own.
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
            // Selecao returns the screen's canvas transform, so the confirm, unlock and runes
            // objects below are placed inside the character screen.
            Transform telaPersonagem = Selecao(selecaoPersonagem, "Personagem", canvas.transform);
            selecaoPersonagem.botaoConfirmar = Ui("PersonagemConfirmar", telaPersonagem, typeof(Button));
            selecaoPersonagem.botaoDesbloquear = Ui("PersonagemDesbloquear", telaPersonagem, typeof(Button));
            Rotulo(selecaoPersonagem.botaoDesbloquear, "MENU_DESBLOQUEAR");
            selecaoPersonagem.selecaoRunasPanel = Ui("SelecaoRunas", telaPersonagem);

            var selecaoMapa = Add<SelecaoMapa>("SelecaoMapa");
            selecaoMapa.menuPrincipal = menu;
            selecaoMapa.mapasParent = Obj("Mapas").transform;
            Transform telaMapa = Selecao(selecaoMapa, "Mapa", canvas.transform);
            selecaoMapa.botaoConfirmar = Add<Button>("MapaConfirmar", telaMapa);
            selecaoMapa.botaoDesbloquear = Add<Button>("MapaDesbloquear", telaMapa);
            Rotulo(selecaoMapa.botaoDesbloquear.gameObject, "MENU_DESBLOQUEAR");
            selecaoMapa.msgDesbloqueio = Ui("MapaRequisito", telaMapa);
            Rotulo(selecaoMapa.msgDesbloqueio, "MENU_MAPA_REQUISITO");
            selecaoMapa.mapas = new Mapa[Mapas.Length];
            for (int i = 0; i < Mapas.Length; i++) {
                Mapa m = Add<Mapa>(Mapas[i], selecaoMapa.mapasParent);
                m.NOME_KEY = Mapas[i];
                // The language key is one-based: map 0 gets MAPA_1 and map 2 gets MAPA_3.
                m.idiomaKey = "MAPA_" + (i + 1);
                // The first map is unlocked in the scene and never saved, so the second has no requirement.
                m.REQUISITO_KEY = i < 2 ? "" : Mapas[i - 1];
                m.desbloqueado = i == 0;
                // Prices rise by 1000 per map: 0, 1000, 2000, and so on. Only the first map starts
                // unlocked.
                m.preco = 1000 * i;
                Preco(m);
                selecaoMapa.mapas[i] = Preencher(m);
            }

            // The rune inventory: the three equipped slots on the character screen, the list in a panel that slides in.
            var inventario = Obj("InventarioRunas", null, typeof(RunaDatabase), typeof(InventarioRunas)).GetComponent<InventarioRunas>();
            inventario.eventSystem = es;
            inventario.selecaoPersonagem = selecaoPersonagem;
            inventario.inventarioSlot = Slot<RunaSlot>("RunaSlot");
            // Three equipped slots inside the runes panel of the character screen, and a second
            // set of three under the main canvas.
            inventario.slotsSelecao = Slots("SlotSelecao", 3, selecaoPersonagem.selecaoRunasPanel.transform);
            inventario.slotsSelecaoLore = Slots("SlotSelecaoLore", 3, canvas.transform);
            inventario.runesPanel = Ui("InventarioAberto", canvas.transform);
            inventario.selecaoPanel = Add<UIBeautify>("PainelRunas", canvas.transform);
            Transform painelRunas = inventario.selecaoPanel.transform;
            inventario.slotPanel = Ui("InventarioSlots", painelRunas);
            inventario.smartScroll = Rolagem("InventarioRolagem", painelRunas, inventario.slotPanel.transform);
            inventario.textRunaNome = Escrita("InventarioRunaNome", painelRunas);
            inventario.textRunaDesc = Escrita("InventarioRunaDesc", painelRunas);
            inventario.avatares = Objetos("AvatarInventario", Personagens.Length, Ui("Avatares", painelRunas).transform);
            inventario.toggleInventario = Add<Toggle>("AbaRunas", selecaoPersonagem.selecaoRunasPanel.transform);
            // Opening and closing both run this listener with the same flag. It shows or hides the
            // inventory panel, then the selection panel, then sets the first-slot selection, in
            // that order.
            inventario.toggleInventario.onValueChanged.AddListener(v => {
                inventario.runesPanel.SetActive(v);
                inventario.AbrirSelecao(v);
                inventario.SelecionarPrimeiroSlot(v);
            });
            Rotulo(inventario.toggleInventario.gameObject, "MENU_RUNAS");

            // The rune shop: its panel with the slots, the details of the selected rune and the close button.
            var lojaRunas = Obj("LojaRunas", null, typeof(RunaDatabase), typeof(LojaRunas)).GetComponent<LojaRunas>();
            lojaRunas.menuPrincipal = menu;
            lojaRunas.eventSystem = es;
            lojaRunas.lojaSlot = Slot<RunaLojaSlot>("RunaLojaSlot");
            Com(lojaRunas.lojaSlot.textName.gameObject, typeof(Shadow));
            // These settings go on the slot prefab, so every shop slot made from it starts with
            // its sold-out text hidden and with these price colours.
            lojaRunas.lojaSlot.textSoldOut.gameObject.SetActive(false);
            lojaRunas.lojaSlot.colorPriceDefault = Color.white;
            lojaRunas.lojaSlot.colorMoneyLow = Color.red;
            lojaRunas.canvas = Ui("PainelLoja", canvas.transform, typeof(CanvasGroup));
            lojaRunas.canvasGroup = lojaRunas.canvas.GetComponent<CanvasGroup>();
            Transform painelLoja = lojaRunas.canvas.transform;
            lojaRunas.frame = Ui("Frame", painelLoja).GetComponent<RectTransform>();
            lojaRunas.slotPanel = Ui("LojaSlots", painelLoja).transform;
            lojaRunas.smartScroll = Rolagem("LojaRolagem", painelLoja, lojaRunas.slotPanel);
            lojaRunas.textRunaNome = Escrita("LojaRunaNome", painelLoja);
            lojaRunas.textRunaDesc = Escrita("LojaRunaDesc", painelLoja);
            lojaRunas.textInInventory = Add<Text>("textInInventory", painelLoja);
            lojaRunas.avatares = Objetos("Avatar", Personagens.Length, Ui("Avatares", painelLoja).transform);
            // Closing the shop also moves the camera back to navigation point 0, the same point
            // the character screen's back button uses.
            GameObject fecharLoja = Botao("LojaFechar", painelLoja, () => { lojaRunas.FecharLoja(); menu.PosicionarCamera(0); });
            var navFecharLoja = fecharLoja.AddComponent<NavigationButton>();
            // The Cancel input action presses the close button as well.
            navFecharLoja.actionName = "Cancel";
            lojaRunas.buttons = new[] { navFecharLoja };
            Rotulo(fecharLoja, "MENU_VOLTAR");

            selecaoPersonagem.personagens = new Personagem[Personagens.Length];
            for (int i = 0; i < Personagens.Length; i++) {
                // Each character is parented at its own pivot. Because Pontos spaces pivots 10
                // units apart on x, the models stand in a row.
                Personagem p = Add<Personagem>(Personagens[i], selecaoPersonagem.pivots[i]);
                p.idPersonagem = i;
                p.NOME_KEY = p.idiomaKey = Personagens[i];
                p.desbloqueado = i == 0;
                // Character 3 is the secret one. Prices are 1500 per index, so character 2 costs
                // 3000, and only character 0 starts unlocked.
                p.secreto = i == 3;
                p.preco = 1500 * i;
                Preco(p);
                p.lojaRunas = lojaRunas;
                p.renderers = new Renderer[] { Add<SkinnedMeshRenderer>("Modelo", p.transform) };
                selecaoPersonagem.personagens[i] = Preencher(p);
            }

            // The skins: a panel beside the character screen, opened by its tab; an unowned skin locks the confirm button's input.
            var skins = personagensObj.GetComponent<SkinSelection>();
            // The skins' character objects keep the order of selecaoPersonagem.personagens, so the
            // same index refers to the same character in both.
            skins.characters = System.Array.ConvertAll(selecaoPersonagem.personagens, p => p.gameObject);
            skins.startButtons = new[] { selecaoPersonagem.botaoConfirmar };
            // Submit presses the confirm button, the button that SkinSelection treats as its start
            // button.
            selecaoPersonagem.botaoConfirmar.AddComponent<NavigationButton>().actionName = "Submit";
            skins.skinSlotTemplate = Slot<SkinSlot>("SkinSlot");
            skins.skinPanel = Ui("PainelSkins", canvas.transform);
            skins.slotsPanel = Ui("SkinSlots", skins.skinPanel.transform);
            skins.smartScroll = Rolagem("SkinRolagem", skins.skinPanel.transform, skins.slotsPanel.transform);
            skins.buttonBuy = Ui("SkinComprar", skins.skinPanel.transform, typeof(Button), typeof(UIBeautify)).GetComponent<Button>();
            Rotulo(skins.buttonBuy.gameObject, "MENU_COMPRAR");
            skins.iconLocked = Add<UIBeautify>("SkinBloqueada", skins.skinPanel.transform);
            skins.toggleSkins = Add<Toggle>("AbaSkins", selecaoPersonagem.selecaoRunasPanel.transform);
            skins.toggleSkins.onValueChanged.AddListener(v => { skins.skinPanel.SetActive(v); skins.OpenSkinSelection(v); });
            Rotulo(skins.toggleSkins.gameObject, "MENU_SKINS");
            // Both tabs of the character screen join one ToggleGroup, so at most one panel is open
            // at a time. allowSwitchOff lets both be closed.
            var abasPersonagem = Com(selecaoPersonagem.selecaoRunasPanel, typeof(ToggleGroup)) as ToggleGroup;
            abasPersonagem.allowSwitchOff = true;
            inventario.toggleInventario.group = skins.toggleSkins.group = abasPersonagem;

            // The leaderboard: its rows under a panel, the local user's rank, the loading and error messages, the rows' colours.
            var leaderboard = Add<Leaderboard>("Ranking", canvas.transform);
            leaderboard.registroTemplate = Prefab<LeaderboardRegistro>("LeaderboardRegistro");
            leaderboard.registrosPanel = Ui("Registros", leaderboard.transform).transform;
            leaderboard.posicaoJogadorText = Add<Text>("RankingPosicao", leaderboard.transform);
            Rotulo(leaderboard.msgCarregando = Ui("RankingCarregando", leaderboard.transform), "MENU_RANKING_CARREGANDO");
            Rotulo(leaderboard.msgErro = Ui("RankingErro", leaderboard.transform), "MENU_RANKING_ERRO");
            leaderboard.entryColor = Color.white;
            // Rows use white and light grey, presumably alternating. The local player's row gets
            // an orange-yellow.
            leaderboard.entryColorAlt = new Color(0.85f, 0.85f, 0.85f);
            leaderboard.entryColorLocal = new Color(1, 0.8f, 0.2f);

            // The saved highscore: round, points, the character's avatar and the map.
            var recorde = Add<HighScoreInfo>("Recorde", canvas.transform);
            recorde.avatars = Objetos("RecordeAvatar", Personagens.Length, recorde.transform);
            recorde.maps = Objetos("RecordeMapa", Mapas.Length, recorde.transform);
            // Every avatar and map marker starts hidden.
            foreach (GameObject g in recorde.avatars.Concat(recorde.maps)) g.SetActive(false);
            recorde.roundText = Add<Text>("RecordeRound", recorde.transform);
            recorde.pontosText = Add<Text>("RecordePontos", recorde.transform);

            Lobby lobby = Lobby(menu, selecaoPersonagem, selecaoMapa, inventario, canvas.transform);
            menu.lobby = lobby;

            // Returns null if no Opcoes exists in the scene yet. In that case the opcoes.canvas
            // read just below, and the later ones, throw a NullReferenceException.
            Opcoes opcoes = Object.FindObjectOfType<Opcoes>();
            // The tabs (lore, lobby, ranking), cycled with NextTab and PreviousTab.
            GameObject abas = Ui("Abas", canvas.transform, typeof(NavigationTab), typeof(ToggleGroup), typeof(CanvasGroup));
            var nav = abas.GetComponent<NavigationTab>();
            nav.canvasGroup = abas.GetComponent<CanvasGroup>();
            nav.overlayMenu = opcoes.canvas.gameObject;
            // An empty array, so the tabs show no joystick indicators.
            nav.joystickIndicators = new GameObject[0];
            GameObject historia = Ui("Historia", canvas.transform);
            Rotulo(historia, "LOBBY_HISTORIA");
            // Tab order is history, lobby, ranking. Tabs 0, 1 and 2 are read by index below, so
            // reordering these arrays means changing those reads too.
            GameObject[] paineis = { historia, lobby.entriesPanel, leaderboard.gameObject };
            string[] chaves = { "LOBBY_HISTORIA", "LOBBY_TITULO", "MENU_RANKING" };
            nav.tabs = new Toggle[paineis.Length];
            for (int i = 0; i < paineis.Length; i++) {
                // A copy of i is needed because a lambda inside a for loop captures the loop
                // variable itself. Without the copy, every listener would see the final value 3.
                int k = i;
                Toggle t = Ui("Aba" + paineis[i].name, abas.transform, typeof(Toggle), typeof(UITab)).GetComponent<Toggle>();
                t.group = abas.GetComponent<ToggleGroup>();
                t.isOn = i == 0;
                var visivel = Com(paineis[i], typeof(CanvasGroup)) as CanvasGroup;
                // Only the first panel starts visible. blocksRaycasts is changed only when a tab
                // toggles, so it is not set here at the start.
                visivel.alpha = i == 0 ? 1 : 0;
                // Switching tabs updates the current index in NavigationTab and shows or hides the
                // panel. Hidden panels also stop catching clicks.
                t.onValueChanged.AddListener(v => { nav.UpdateCurrent(k); visivel.alpha = v ? 1 : 0; visivel.blocksRaycasts = v; });
                Rotulo(t.gameObject, chaves[i]);
                nav.tabs[i] = t;
            }
            // The leaderboard opens and closes with its tab.
            nav.tabs[2].onValueChanged.AddListener(leaderboard.gameObject.SetActive);
            lobby.navigationTab = nav;
            lobby.loreTab = nav.tabs[0];
            lobby.lobbyTab = nav.tabs[1];

            // Every reference the builder did not set is a child holding what its field asks for.
            foreach (Component c in new Component[] { menu, selecaoPersonagem, skins, selecaoMapa, lojaRunas, inventario, leaderboard, lobby })
                Preencher(c);

            // The menu's buttons, wired as the inspector wires them, with their labels.
            Transform botoes = Ui("Botoes", canvas.transform).transform;
            GameObject jogar = Ui("Jogar", botoes, typeof(MultiImageButton), typeof(ButtonEffect));
            // Play starts single player and opens the character screen. Online starts multiplayer
            // and goes straight to Jogar.
            jogar.GetComponent<Button>().onClick.AddListener(() => { menu.SetMultiplayer(false); selecaoPersonagem.AbrirSelecaoPersonagem(false); });
            menu.botaoJogar = jogar;
            var grupo = Add<BotaoGrupo>("Dica", jogar.transform);
            grupo.botaoTeclado = Ui("Teclado", grupo.transform);
            grupo.botaoJoystick = Ui("Joystick", grupo.transform);
            Rotulo(jogar, "MENU_JOGAR");
            Rotulo(Botao("Online", botoes, () => { menu.SetMultiplayer(true); menu.Jogar(); }), "MENU_ONLINE");
            Rotulo(Botao("Loja", botoes, lojaRunas.AbrirLoja), "MENU_LOJA");
            Rotulo(Ui("Opcoes", botoes, typeof(Button), typeof(ButtonOptions)), "MENU_OPCOES");
            var sair = Ui("Sair", botoes, typeof(Button), typeof(ButtonEffect), typeof(QuitGame)).GetComponent<QuitGame>();
            sair.GetComponent<Button>().onClick.AddListener(sair.FecharJogo);
            Rotulo(sair.gameObject, "MENU_SAIR");
            var link = Ui("Link", botoes, typeof(Button), typeof(Link)).GetComponent<Link>();
            link.GetComponent<Button>().onClick.AddListener(link.OpenFacebook);
            Add<ToggleCursor>("Cursor").cursorMenu = new Texture2D();

            // botaoProximo and botaoAnterior are UIBeautify components, so Ligar adds a Button to
            // their object to receive the click.
            Ligar(selecaoPersonagem.botaoProximo, selecaoPersonagem.SelecionarProximo);
            Ligar(selecaoPersonagem.botaoAnterior, selecaoPersonagem.SelecionarAnterior);
            // Confirming a character closes its screen and opens map selection. The map screen's
            // back button does the reverse.
            Ligar(selecaoPersonagem.botaoConfirmar, () => { selecaoPersonagem.FecharSelecaoPersonagem(true); selecaoMapa.AbrirSelecaoMapa(true); });
            Ligar(selecaoPersonagem.botaoDesbloquear, selecaoPersonagem.Desbloquear);
            Rotulo(selecaoPersonagem.botaoConfirmar, "MENU_CONFIRMAR");
            Voltar("PersonagemVoltar", selecaoPersonagem.canvas.transform, opcoes, () => {
                selecaoPersonagem.FecharSelecaoPersonagem(false);
                menu.PosicionarCamera(0);
            });
            // The confirm button is selected whenever the character screen becomes enabled, which
            // gives the gamepad a starting point.
            Add<UISelectOnEnable>("Selecao", selecaoPersonagem.canvas.transform).selectable = selecaoPersonagem.botaoConfirmar;
            Ligar(selecaoMapa.botaoProximo, selecaoMapa.SelecionarProximo);
            Ligar(selecaoMapa.botaoAnterior, selecaoMapa.SelecionarAnterior);
            Ligar(selecaoMapa.botaoConfirmar, () => { selecaoMapa.Confirmar(); menu.Jogar(); });
            Ligar(selecaoMapa.botaoDesbloquear, selecaoMapa.Desbloquear);
            Rotulo(selecaoMapa.botaoConfirmar.gameObject, "MENU_CONFIRMAR");
            Voltar("MapaVoltar", selecaoMapa.canvas.transform, opcoes, () => {
                selecaoMapa.FecharSelecaoMapas(true);
                selecaoPersonagem.AbrirSelecaoPersonagem(true);
            });

            // The options list scrolls to the picker selected with the gamepad.
            var rolagem = Add<SmartScroll>("Rolagem", opcoes.canvas.transform);
            rolagem.GetComponent<ScrollRect>().content = Ui("Conteudo", rolagem.transform).GetComponent<RectTransform>();
            foreach (Component c in new Component[] { opcoes.dropdownIdioma, opcoes.toggleAutoAim }) {
                // The language dropdown and the auto-aim toggle move into the scroll content.
                // Passing false keeps their local layout values instead of their world position.
                c.transform.SetParent(rolagem.GetComponent<ScrollRect>().content, false);
                c.gameObject.AddComponent<SmartScrollSelectable>().smartScroll = rolagem;
            }
            // The menu's options also delete the progress and the preferences.
            Rotulo(Ui("ExcluirProgresso", opcoes.canvas.transform, typeof(Button), typeof(BotaoExcluirProgresso)), "MENU_EXCLUIR_PROGRESSO");
            var prefs = Ui("DeletarPlayerPrefs", opcoes.canvas.transform, typeof(Button), typeof(DeletePlayerPrefs)).GetComponent<DeletePlayerPrefs>();
            prefs.GetComponent<Button>().onClick.AddListener(prefs.DeletarPlayerPrefs);
            var debug = Add<DebugLocalizedText>("DebugLocalizedText");
            // DebugLocalizedText is given only this scene's canvas.
            debug.canvases = new[] { canvas.transform };

            // Panels that the scene keeps hidden until their menu opens them.
            foreach (GameObject g in new[] { selecaoPersonagem.canvas, selecaoMapa.canvas, lojaRunas.canvas, skins.skinPanel, skins.buttonBuy.gameObject,
                inventario.runesPanel, inventario.selecaoPanel.gameObject, lobby.panelMatchSelection, lobby.panelMapSelection, leaderboard.msgErro, leaderboard.gameObject })
                g.SetActive(false);
        }

        // A label of the menu: a Text child whose IdiomaText shows the key's text in the current language.
        static Text Rotulo(GameObject pai, string chave) {
            // The Text comes from the child that Ui creates with an IdiomaText. The key goes on
            // that IdiomaText, and the Text is returned for callers that need it.
            var texto = Ui("Texto", pai.transform, typeof(IdiomaText)).GetComponent<Text>();
            texto.GetComponent<IdiomaText>().KEY = chave;
            return texto;
        }

        /// <summary>
        /// Makes n root objects named nome0, nome1, and so on, placed 10 units apart on x at y 2
        /// and z -10. For example, n = 3 gives (0,2,-10), (10,2,-10) and (20,2,-10). n = 0 gives an
        /// empty array.
        /// </summary>
        static Transform[] Pontos(string nome, int n) {
            var r = new Transform[n];
            for (int i = 0; i < n; i++) {
                r[i] = Obj(nome + i).transform;
                r[i].position = new Vector3(i * 10, 2, -10);
            }
            return r;
        }

        /// <summary>
        /// n objects named nome plus their index, under pai or at the root when pai is null.
        /// </summary>
        static GameObject[] Objetos(string nome, int n, Transform pai = null) {
            var r = new GameObject[n];
            for (int i = 0; i < n; i++) r[i] = Obj(nome + i, pai);
            return r;
        }

        // The equipped-rune slots: buttons that unequip, or open the inventory while it is closed.
        static RunaSlot[] Slots(string nome, int n, Transform pai) {
            // Each slot is marked slotSelecao and gets its Button before Preencher fills the rest.
            // The fields already set are then left alone.
            var r = new RunaSlot[n];
            for (int i = 0; i < n; i++) {
                r[i] = Add<RunaSlot>(nome + i, pai);
                r[i].button = Com(r[i].gameObject, typeof(Button)) as Button;
                r[i].slotSelecao = true;
                Preencher(r[i]);
            }
            return r;
        }

        // An item's price: a display holding its text.
        static void Preco(Item item) {
            // The text sits under the display, so hiding the display also hides the price.
            item.precoDisplay = Ui("Preco", item.transform);
            item.precoTexto = Add<Text>("PrecoTexto", item.precoDisplay.transform);
        }

        // A list's slot prefab: its root is the button and the rect the list scrolls to.
        static T Slot<T>(string caminho) where T : Component {
            // The factory builds the root with the component and a Button. Through reflection, it
            // sets any public fields named button or rectTransform to the component of that
            // field's type on the same object.
            return EngineHost.Prefab(caminho, () => {
                Component c = Ui(caminho, null, typeof(T), typeof(Button)).GetComponent(typeof(T));
                foreach (string campo in new[] { "button", "rectTransform" })
                    if (c.GetType().GetField(campo) is System.Reflection.FieldInfo f) f.SetValue(c, c.GetComponent(f.FieldType));
                Preencher(c);
                // A skin's price sits inside the price display that SetOwned hides.
                if (c is SkinSlot s) s.textPrice.transform.SetParent(s.priceDisplay.transform, false);
                return c.gameObject;
            }).GetComponent<T>();
        }

        // The parts the character and map screens share, under their canvas: frame, name and description, arrows.
        static Transform Selecao(Component tela, string nome, Transform pai) {
            // The screen's fields are set by name through Definir. The objects' names are built
            // from nome, so "Personagem" gives SelecaoPersonagem, PersonagemNome,
            // PersonagemProximo, and so on.
            GameObject c = Ui("Selecao" + nome, pai, typeof(CanvasGroup));
            Definir(tela, "canvas", c);
            Definir(tela, "canvasGroup", c.GetComponent<CanvasGroup>());
            Definir(tela, "frame", Ui("Frame", c.transform).GetComponent<RectTransform>());
            Definir(tela, "nomeTexto", Escrita(nome + "Nome", c.transform));
            Definir(tela, "descricaoTexto", Escrita(nome + "Descricao", c.transform));
            Definir(tela, "botaoProximo", Add<UIBeautify>(nome + "Proximo", c.transform));
            Definir(tela, "botaoAnterior", Add<UIBeautify>(nome + "Anterior", c.transform));
            return c.transform;
        }

        // A text written letter by letter.
        static TextBeautify Escrita(string nome, Transform pai) {
            var t = Add<TextBeautify>(nome, pai);
            // Links the TextBeautify to the Text on its own object, the text it writes into.
            t.text = t.GetComponent<Text>();
            return t;
        }

        static SmartScroll Rolagem(string nome, Transform pai, Transform conteudo) {
            var s = Add<SmartScroll>(nome, pai);
            // The cast throws an InvalidCastException unless conteudo is a RectTransform. The
            // callers pass transforms of objects made by Ui.
            s.GetComponent<ScrollRect>().content = (RectTransform)conteudo;
            return s;
        }

        static GameObject Botao(string nome, Transform pai, UnityAction acao) {
            GameObject b = Ui(nome, pai, typeof(Button));
            // The action is added as a listener, so any listeners added later run after it.
            b.GetComponent<Button>().onClick.AddListener(acao);
            return b;
        }

        // A back button that the Cancel action presses too, except under the options overlay.
        static void Voltar(string nome, Transform pai, Opcoes opcoes, UnityAction acao) {
            var nav = Botao(nome, pai, acao).AddComponent<NavigationButton>();
            nav.actionName = "Cancel";
            // Setting the options canvas as overlayMenu is what stops Cancel from pressing this
            // button while the options are open.
            nav.overlayMenu = opcoes.canvas.gameObject;
            Rotulo(nav.gameObject, "MENU_VOLTAR");
        }

        /// <summary>
        /// Delegates to the GameObject overload, so a component without its own Button still gets
        /// one on its object.
        /// </summary>
        static void Ligar(Component c, UnityAction acao) { Ligar(c.gameObject, acao); }
        /// <summary>
        /// Com adds a Button to go when needed, and the action is added to that Button's onClick.
        /// </summary>
        static void Ligar(GameObject go, UnityAction acao) { Com(go, typeof(Button)).GetComponent<Button>().onClick.AddListener(acao); }
    }
}
