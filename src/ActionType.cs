namespace RaldaVo
{
    /// <summary>
    /// Action-flow codes of the player's interactions.
    /// </summary>
    public enum ActionType
    {
        ACTION_INTERACTION_TAB = 8193,
        ACTION_INTERACTION_DOUBLE_TAB = 8194,
        ACTION_INTERACTION_SWIPE = 8195
    }
}
