using Quaterex.ProjectM.BattleSimulater;
using UnityEngine;

namespace Quaterex.ProjectM.CommonUtility
{
	/// <summary>
	/// The battle scene's part: one scene unit is 1000 simulator units, simulator Y is scene Z.
	/// </summary>
	public static partial class PMCommonUtility
	{
		/// <summary>
		/// Where an effect goes: into the scene, or onto the character at foot, body or head.
		/// </summary>
		public enum EffectAttachType
		{
			eBattleField,
			eFoot,
			eBody,
			eHead,
		}

		private const float SceneUnitsPerSimUnit = 0.001f;

		/// <summary>
		/// Read from the asset name's last "_" part (e.g. "Fire_Head.prefab"); body when none fits.
		/// </summary>
		public static EffectAttachType GetEffectAttachTypeFromAssetPath(string assetPath)
		{
			string name = System.IO.Path.GetFileNameWithoutExtension(assetPath ?? string.Empty);
			string suffix = name.Substring(name.LastIndexOf('_') + 1);
			switch (suffix)
			{
				case "BattleField":
					return EffectAttachType.eBattleField;
				case "Foot":
					return EffectAttachType.eFoot;
				case "Head":
					return EffectAttachType.eHead;
				default:
					return EffectAttachType.eBody;
			}
		}

		public static Vector3 TransferSimulatorPointToScene(Vector2D simPoint)
		{
			return new Vector3(simPoint.X * SceneUnitsPerSimUnit, 0f, simPoint.Y * SceneUnitsPerSimUnit);
		}

		public static Vector2D GetSimulatorPositionWithScenePosition(Vector3 scenePosition)
		{
			return new Vector2D((int)System.Math.Round(scenePosition.x / SceneUnitsPerSimUnit), (int)System.Math.Round(scenePosition.z / SceneUnitsPerSimUnit));
		}

		/// <summary>
		/// The grid cell under a scene point, or (-1, -1) off the field.
		/// </summary>
		public static Vector2D CheckTouchNearestGrid(Vector3 scenePosition)
		{
			Vector2D sim = GetSimulatorPositionWithScenePosition(scenePosition);
			int half = BattleFieldDefine.GridSize / 2;
			Vector2D grid = new Vector2D(
				FloorDiv(sim.X - BattleFieldDefine.GridOriginX + half, BattleFieldDefine.GridSize),
				FloorDiv(sim.Y - BattleFieldDefine.GridOriginY + half, BattleFieldDefine.GridSize));
			return BattleFieldDefine.IsValidGrid(grid) ? grid : new Vector2D(-1, -1);
		}

		private static int FloorDiv(int a, int b)
		{
			return a >= 0 ? a / b : (a - b + 1) / b;
		}

		public static bool OnCheckArmy(GameObject obj)
		{
			PMCharacterController charCtrl = obj == null ? null : obj.GetComponent<PMCharacterController>();
			return charCtrl != null && charCtrl.IsArmy();
		}

		public static bool OnCheckEnemy(GameObject obj)
		{
			PMCharacterController charCtrl = obj == null ? null : obj.GetComponent<PMCharacterController>();
			return charCtrl != null && !charCtrl.IsArmy();
		}

		/// <summary>
		/// Whether the object is the army's half of the field ground.
		/// </summary>
		public static bool OnCheckArmyArea(GameObject obj)
		{
			return obj != null && obj.name == ClientDefine.ARMY_AREA_OBJECT_NAME;
		}
	}
}
