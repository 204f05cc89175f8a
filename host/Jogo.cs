// The host's registry: the scene builders (in place of Unity's scene files) and the start.
using UnityEngine;

namespace Host {
    public static class Jogo {
        public static void Registrar() {
            EngineHost.RegisterScene("MenuPrincipal", 0, Cenas.MenuPrincipal);
            for (int i = 1; i <= 4; i++) EngineHost.RegisterScene("Cenario0" + i, i, Cenas.Mapa);
        }

        public static void Iniciar() {
            Registrar();
            EngineHost.LoadScene("MenuPrincipal");
            EngineHost.RunFrame();
        }
    }
}
