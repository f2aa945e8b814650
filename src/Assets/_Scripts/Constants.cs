/*
 * Shared enums and the adventure definition struct used across the game. Controller builds
 * AdventuresData values and stores kill counts by EnemyType number, and AdventuresPanel branches
 * on AdventuresPanelType.
 */
using UnityEngine;

public static class Constants {

	/// <summary>
	/// The integer values matter: Controller.GetTotalKills sums kill counts for 1 through 9, which
	/// are exactly the members after kEnemyNone, so adding a member here needs that loop extended.
	/// </summary>
	public enum EnemyType
    {
        kEnemyNone,
        kEnemyGazelle,
        kEnemyZebra,
        kEnemyHyena,
        kEnemyLion,
        kEnemyElephant,
        kEnemyRabbit,
        kEnemyRhino,
        kEnemyWarthog,
        kEnemyCheetah
    };

    /// <summary>
    /// kExtraCount is also used as an extra type in adventures 8 to 10, where it pairs with a
    /// nonzero extra count.
    /// </summary>
    public enum ExtraType
    {
        kExtraNone,
        kExtraHyena,
        kExtraSpecialHyena,
        kExtraBabyElephant,
        kExtraBabyWarthog,
        kExtraCount
    }

    public enum EnemyState
    {
        kEnemyFree,
        kEnemyIdle,
        kEnemyRunning,
        kEnemyDead,
        kEnemyChangingDirection,
        kEnemyAttacking
    }

    public enum PlayerState
    {
        kPlayerIdle,
        kPlayerWalking,
        kPlayerRunning,
        kPlayerJumpingUp,
        kPlayerJumpingDown,
        kPlayerAttacking,
        kPlayerTakingDamage,
        kPlayerDead
    }

    public enum GameState
    {
        kGameStateNotStarted,
        kGameStateStarted,
        kGameStatePaused,
        kGameStateEnded,        
    }

    public enum CameraState
    {
        kCameraStarting,
        kCameraBack,
        kCameraTop,
        kCameraRotating
    }

    public enum AdventuresPanelType
    {
        kAdventuresPanelStart,
        kAdventuresPanelFailed,
        kAdventuresPanelCompleted
    }

    public enum GameType
    {
        kGameTypeNormal,
        kGameTypeAdventures,
        kGameTypeBattles
    }

    /// <summary>
    /// Read-only adventure goal built by Controller.GetAdventuresData. killCount and targetType are
    /// parallel arrays, so killCount[i] is the number of kills of targetType[i] needed; the struct
    /// holds the arrays by reference.
    /// </summary>
    public struct AdventuresData
    {
        string heading;
        string description;
        EnemyType[] targetType;
        int[] killCount;
        int bonusValue;
        ExtraType extraType;
        int extraCount;

        /// <summary>
        /// Note the parameter order: kill counts and bonus come before the target types.
        /// </summary>
        public AdventuresData(string heading, string description, int[] killCount, int bonusValue, EnemyType[] targetType, ExtraType extraType, int extraCount)
        {
            this.heading = heading;
            this.description = description;
            this.killCount = killCount;
            this.bonusValue = bonusValue;
            this.targetType = targetType;
            this.extraType = extraType;
            this.extraCount = extraCount;
        }

        public string Heading()
        {
            return heading;
        }

        public string Description()
        {
            return description;
        }

        public int[] KillCount()
        {
            return killCount;
        }

        public int BonusValue()
        {
            return bonusValue;
        }

        public EnemyType[] TargetType()
        {
            return targetType;
        }

        public ExtraType Extra()
        {
            return extraType;
        }

        public int ExtraCount()
        {
            return extraCount;
        }
    }
}
