// The host's commands, one a line: clicar NOME, acao NOME [x y], esperar SEGUNDOS, tela, sair.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host {
    public static class Comandos {
        // Returns false when the host must end.
        public static bool Executar(string linha) {
            string[] p = linha.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 0) return true;
            switch (p[0]) {
                case "sair": return false;
                case "esperar": EngineHost.RunSeconds(float.Parse(p[1], CultureInfo.InvariantCulture)); break;
                case "clicar": Clicar(string.Join(" ", p.Skip(1))); break;
                case "acao": Acao(p[1], p.Length > 3 ? new Vector2(Num(p[2]), Num(p[3])) : (Vector2?)null); break;
                case "tela": Console.Write(Tela()); break;
                default: Console.WriteLine("Unknown command: " + p[0]); break;
            }
            EngineHost.RunFrame();
            return true;
        }

        public static bool Clicar(string nome) {
            Button b = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(x => x.name == nome && x.enabled);
            if (b == null) { Console.WriteLine("No active button named " + nome); return false; }
            b.onClick.Invoke();
            return true;
        }

        static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        // Performs an input action of the local player (or of the menu's map): a press and release, or with a value held
        // until the value 0 0 releases it.
        public static bool Acao(string nome, Vector2? valor = null) {
            InputAction a = PlayerInput.all.Count > 0 ? PlayerInput.all[0].actions.FindAction(nome) : null;
            if (a == null || !a.enabled) a = Cenas.Acoes().FindActionMap("Menu").FindAction(nome);
            if (a == null) { Console.WriteLine("No action named " + nome); return false; }
            if (valor == Vector2.zero) { a.Simulate(InputActionPhase.Canceled, Vector2.zero); return true; }
            a.Simulate(InputActionPhase.Started, valor);
            a.Simulate(InputActionPhase.Performed, valor);
            if (valor == null) a.Simulate(InputActionPhase.Canceled);
            return true;
        }

        public static string Tela() {
            string s = "[" + SceneManager.GetActiveScene().name + "]\n";
            foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
                if (t.enabled && !string.IsNullOrEmpty(t.text)) s += t.name + ": " + t.text + "\n";
            return s;
        }
    }
}
