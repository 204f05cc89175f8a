// A map's local co-op part: the character selection a joining player opens, with its characters and their skins.
using UnityEngine;
using UnityEngine.UI;
using static Host.Montagem;

namespace Host {
    public static partial class Cenas {
        // The panel rests open off screen (its frame moved aside, its shortcuts off), as the scene holds it, and hides once closed.
        static SelecaoPersonagemCoop SelecaoCoop(Transform canvas, GameObject hud) {
            // The selection and the skin picker share one object, and the skin picker below reuses
            // the selection's character models.
            GameObject obj = Obj("SelecaoPersonagemCoop", null, typeof(SelecaoPersonagemCoop), typeof(SkinSelection));
            var selecao = obj.GetComponent<SelecaoPersonagemCoop>();
            selecao.hud = hud;
            selecao.materialLocked = new Material { name = "Bloqueado" };
            // The selection camera is a child of the selection object and starts switched off.
            selecao.selectionCamera = Obj("CameraSelecao", obj.transform, typeof(Camera));
            selecao.selectionCamera.SetActive(false);
            selecao.personagensCoop = new PersonagemCoop[Personagens.Length];
            for (int i = 0; i < Personagens.Length; i++) {
                GameObject modelo = Obj(Personagens[i], obj.transform);
                Add<SkinnedMeshRenderer>("Modelo", modelo.transform);
                // Each character gets a model object with a skinned renderer. Only index 0 starts
                // unlocked, and the character's name doubles as its text key.
                selecao.personagensCoop[i] = new PersonagemCoop { NOME_KEY = Personagens[i], desbloqueado = i == 0, character = modelo };
            }

            // The veil behind the panel starts hidden.
            selecao.canvasBackground = Ui("VeuCoop", canvas, typeof(Image));
            selecao.canvasBackground.SetActive(false);
            selecao.canvas = Ui("SelecaoCoop", canvas, typeof(CanvasGroup));
            // The canvas group starts non-interactable, so its widgets take no input at first.
            selecao.canvas.GetComponent<CanvasGroup>().interactable = false;
            selecao.frame = Ui("Frame", selecao.canvas.transform).GetComponent<RectTransform>();
            selecao.frame.anchoredPosition = new Vector2(-500, 0);
            Transform c = selecao.frame;
            selecao.nomeTexto = Escrita("CoopNome", c);
            selecao.descricaoTexto = Escrita("CoopDescricao", c);
            selecao.txtPlayerMoney = Add<Text>("CoopSaldo", c);
            Ligar(selecao.botaoProximo = Add<UIBeautify>("CoopProximo", c), selecao.SelectNext);
            Ligar(selecao.botaoAnterior = Add<UIBeautify>("CoopAnterior", c), selecao.SelectPrevious);
            // The confirm button is also the skin picker's only start button, set below.
            Ligar(selecao.botaoConfirmar = Ui("CoopConfirmar", c, typeof(NavigationButton)), selecao.SelectCharacter);
            GameObject cancelar = Ui("CoopCancelar", c, typeof(NavigationButton));
            Ligar(cancelar, selecao.CancelSelection);
            selecao.botaoConfirmar.GetComponent<NavigationButton>().actionName = "Submit";
            // Confirm answers Submit and cancel answers Cancel. These names stay set while the
            // next line disables every navigation button under the canvas.
            cancelar.GetComponent<NavigationButton>().actionName = "Cancel";
            foreach (NavigationButton nav in selecao.canvas.GetComponentsInChildren<NavigationButton>()) nav.enabled = false;

            var skins = obj.GetComponent<SkinSelection>();
            // ConvertAll keeps the order, so skin model i is coop character i.
            skins.characters = System.Array.ConvertAll(selecao.personagensCoop, p => p.character);
            skins.startButtons = new[] { selecao.botaoConfirmar };
            skins.skinSlotTemplate = Slot<SkinSlot>("SkinSlot");
            skins.skinPanel = Ui("PainelSkinsCoop", c);
            skins.slotsPanel = Ui("SkinSlots", skins.skinPanel.transform);
            skins.smartScroll = Rolagem("SkinRolagem", skins.skinPanel.transform, skins.slotsPanel.transform);
            skins.buttonBuy = Ui("CoopSkinComprar", skins.skinPanel.transform, typeof(Button), typeof(UIBeautify)).GetComponent<Button>();
            skins.iconLocked = Add<UIBeautify>("CoopSkinBloqueada", skins.skinPanel.transform);
            skins.toggleSkins = Add<Toggle>("CoopAbaSkins", c);
            // Turning the skins tab on or off shows or hides the skin panel and passes the same
            // value to OpenSkinSelection.
            skins.toggleSkins.onValueChanged.AddListener(v => { skins.skinPanel.SetActive(v); skins.OpenSkinSelection(v); });
            skins.skinPanel.SetActive(false);
            return selecao;
        }
    }
}
