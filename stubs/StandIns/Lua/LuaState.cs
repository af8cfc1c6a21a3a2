// Stand-in for uLua's LuaInterface.LuaState: NLua's Lua does the work (globals by name, DoString,
// and Lua's luanet.load_assembly / import_type to reach C#).
namespace LuaInterface
{
	public class LuaState : NLua.Lua
	{
		/// <summary>The global function of that name, or null when there is none (NLua's gives a
		/// function wrapping nothing).</summary>
		public new NLua.LuaFunction GetFunction(string fullPath)
		{
			return this[fullPath] == null ? null : base.GetFunction(fullPath);
		}
	}
}
