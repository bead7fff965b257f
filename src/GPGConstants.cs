/// <summary>
/// Compile-time string identifiers for four flash leaderboards, one battle leaderboard and one
/// achievement, so callers can refer to each one by its constant name.
/// </summary>
public static class GPGConstants
{
    public const string leaderboard_flash_4 = "YOUR_LEADERBOARD_FLASH_4_ID";
    
    public const string leaderboard_battle_ = "YOUR_LEADERBOARD_BATTLE_ID";
    
    public const string achievement_ = "YOUR_ACHIEVEMENT_ID";
    
    public const string leaderboard_flash_5 = "YOUR_LEADERBOARD_FLASH_5_ID";
    
    public const string leaderboard_flash_2 = "YOUR_LEADERBOARD_FLASH_2_ID";
    
    public const string leaderboard_flash_3 = "YOUR_LEADERBOARD_FLASH_3_ID";
}
