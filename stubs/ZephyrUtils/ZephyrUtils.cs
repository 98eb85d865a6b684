// Stand-in for the Zephyr.Utils helper library: the scripts only name the namespace.
namespace Zephyr.Utils { }
