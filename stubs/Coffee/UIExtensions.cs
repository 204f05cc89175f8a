// Stand-in for Coffee's UI extensions (Coffee.UIExtensions): the game imports the namespace and uses nothing from it.
namespace Coffee.UIExtensions { internal class Placeholder {} }
