// Stand-in for the MiniJSON helper: ConfigManager imports its namespace and calls nothing in it.
namespace MiniJSON { }
