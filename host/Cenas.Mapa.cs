// The map scenes (Cenario01..Cenario04): one builder serves the four, with the scene's own name.
namespace Host {
    public static partial class Cenas {
        public static void Mapa() { }
    }
}
