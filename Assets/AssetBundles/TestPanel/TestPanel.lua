-- The test panel's script, run when the prefab manager places the panel: it writes on the panel's
-- label, and a click on the panel asks for this bundle as a scene (its script: SceneManager.lua).
luanet.load_assembly("Assembly-CSharp")
luanet.load_assembly("StandIns")
local UILabel = luanet.import_type("UILabel")
local LocalLuaBridge = luanet.import_type("LocalLuaBridge")
local managers = luanet.import_type("io")

gameObject:GetComponent(luanet.ctype(UILabel)).text = "Lua runs on " .. gameObject.name
LocalLuaBridge.AddClick(gameObject, function()
	managers.resourceManager:RequestResource("TestPanel", true)
end)
