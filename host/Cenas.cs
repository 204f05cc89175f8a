// The scene builders: they create the objects and fields the game's code looks up and reads, as the scene files would.
namespace Host {
    public static partial class Cenas {
        public static void MenuPrincipal() { }
        public static void Mapa() { }
    }
}
