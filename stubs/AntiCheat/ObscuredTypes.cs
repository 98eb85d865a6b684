// Stand-in for the Anti-Cheat Toolkit's obscured types: the scripts only name the namespace.
namespace CodeStage.AntiCheat.ObscuredTypes { }
