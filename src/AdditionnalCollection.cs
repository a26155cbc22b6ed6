/***********************************************
  * AdditionnalCollection
  ***********************************************/

using UnityEngine;


/// <summary>
/// The game's shared enums, serializable inspector data and delegates.
/// </summary>
namespace AdditionnalCollection
{
	#region :: ENUMS ::
	/// <summary>
	/// Lane of a spline or an obstacle; the numbers index AI_Block.tiAvailablePath and the
	/// element placer's columns (0 left, 1 middle, 2 right).
	/// </summary>
	public enum eSide
	{
		Left	= 0,
		Middle	= 1,
		Right	= 2
	}

	/// <summary>
	/// Kind of track block; the numbers index the difficulty tables (0 I, 1 L, 2 T).
	/// </summary>
	public enum eBlockType
	{
		I		= 0,
		L		= 1,
		T		= 2,
		TStart	= 3
	}

	public enum eGesture
	{
		None,
		Up,
		Down,
		Left,
		Right,
		UpLeft,
		UpRight,
		DownLeft,
		DownRight
	}

	public enum eGameState
	{
		Preloading,
		Tutorial,
		Intro,
		Play,
		Pause,
		LooseAnimation,
		EndGame
	}

	public enum ePlayerState
	{
		Idle,
		Intro,
		Run,
		Jump,
		Slide
	}

	public enum eMalusType
	{
		Hole,
		Slide,
		Stop
	}

	public enum eBonusType
	{
		Coins,
		Nonos
	}

	public enum eBoostType
	{
		Aimant,
		BillzX2,
		LifeX3,
		SlowMotion,
		NoNosX2
	}

	public enum eConfirmationType
	{
		ComunicationError,
		ComunicationErrorWithRetry,
		GoBackToMenuConfirmation,
		NeedToLoginToBuyBillz,
		NotEnoughBillz,
		NotEnoughBillzGCluster,
		RestartConfirmation
	}

	public enum eTutorialStep
	{
		SwitchSplineLeft,
		SwitchSplineRight,
		Slide,
		Jump,
		End
	}

	public enum eAtlasType
	{
		Atlas,
		AtlasFont,
		AtlasFont2
	}
	#endregion

	#region :: DELEGATES ::
	public delegate void EventHandler(AI_Player _scrptPlayer);
	#endregion

	#region :: STRUCTS ::
	/// <summary>
	/// Exit directions of a block, built lazily by AI_Block.GetOrientation (one for I and L, two
	/// for T: [0] right, [1] left).
	/// </summary>
	public struct BlockOrientation
	{
		public Vector3[]	vExitPoint;
	}

	/// <summary>
	/// One of the server's achievements; kept by value in the data manager's dictionary.
	/// </summary>
	public struct Achievement
	{
		public string		sId;
		public string		sTitle;
		public string		sDescription;
		public string		sRewards;
		public bool			bIsAWarded;
		public bool			bIsPending;
	}
	#endregion

	#region :: CLASSES ::
	/// <summary>
	/// One line of a high score list.
	/// </summary>
	public class HighScore
	{
		public string		sId;
		public string		sName;
		public string		sScore;
		public string		sRank;
		public string		sScoreType;
		public Color		bgColor;
	}

	[System.Serializable]
	public class int2DArray
	{
		public int[]		element;
	}

	[System.Serializable]
	public class DifficultyByBlockDistance
	{
		public int			iNbBlock;
		public int			iDifficulty;
	}

	/// <summary>
	/// Shares of obstacles of width 1, 2 and 3 for one difficulty.
	/// </summary>
	[System.Serializable]
	public class DifficultyStore
	{
		public float[]		element;
	}

	[System.Serializable]
	public class MalusStoreArray
	{
		public int			iDifficulty;
		public AI_Malus[]	malus;
	}

	/// <summary>
	/// Element type of TWEAK_ElementPlacer's unused tMalus.
	/// </summary>
	[System.Serializable]
	public class MalusArray
	{
	}

	/// <summary>
	/// The blocks of one kind that one difficulty phase may use.
	/// </summary>
	[System.Serializable]
	public class BlockArray
	{
		public AI_Block[]	tBlocs;
	}

	/// <summary>
	/// One row of element slots of a block (0 left, 1 middle, 2 right; null means no slot).
	/// </summary>
	[System.Serializable]
	public class Element2DArray
	{
		public Transform[]	element;
	}
	#endregion
}
