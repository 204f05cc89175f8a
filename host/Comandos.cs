// The host's commands, one a line: clicar NOME, acao NOME [x y], esperar SEGUNDOS, tela, sair.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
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

        public static string Tela() {
            string s = "[" + SceneManager.GetActiveScene().name + "]\n";
            foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
                if (t.enabled && !string.IsNullOrEmpty(t.text)) s += t.name + ": " + t.text + "\n";
            return s;
        }
    }
}
