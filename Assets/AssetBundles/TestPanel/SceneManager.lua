-- The scene's script, which the scene's SceneManager takes from this bundle when it is loaded as a
-- scene.
luanet.load_assembly("StandIns")
local Debug = luanet.import_type("UnityEngine.Debug")

function OnSceneLoaded()
	Debug.Log("OnSceneLoaded: " .. gameObject.name)
end
