-- The Game scene's start, run by the Lua bridge from the common bundle: the lane patterns load for
-- the scene and mode, then (in the hutong scene) the hutong objects join the obstacle pool, then the
-- run is set up.

-- Prefabs of the HutongObjects bundle that AddObjectIntoPool puts into the obstacle pool.
HutongObstacles = { "O_Hutong_Lanzi" }

function Main(objectName)
	luanet.load_assembly("Assembly-CSharp")
	local GameManager = luanet.import_type("GameManager")
	local game = GameManager.instance
	game:InitPatternSource(function()
		game:AddObjectIntoPool("ObstaclePool", "HutongObjects.assetbundle", "HutongObstacles", function()
			game:InitialGame()
		end)
	end)
end
