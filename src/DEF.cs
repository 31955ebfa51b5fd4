public static class DEF
{
    /// <summary>
    /// Used as "not set" or "unlimited" for counts and limits.
    /// </summary>
    public const int NONE = -1;     //using -1 is cheaper than a blockoff (enum)

    // layers related defines here
    public const float AIM_HEIGHT           = 1.5F;
    public const int LAYER_SHOOTING         = 1;
    public const int LAYER_GUN              = 2;

    // for all our audio priority setting
    public const int SOUNDPRIORITY_INJURE   = 64;           // lower priority for boss/NPC injuring themselves
    public const int SOUNDPRIORITY_DEFAULT  = 128;

    //Length of text where it should be forced to go onto second line when concated with the optional text!
    public const int INFOTEXTTWOLINESLENGTH = 80;

    // subtitle priority - since searchtrunk's dialogue is cut off by conv's that were delayed.
    // we will elevate their subtitle priorities!
    public const int SUBTITLEPRIORITYCONV   = 2;
    public const int SUBTITLEPRIORITYPA     = 5;

    /// <summary>
    /// A spot far from the play area for parking objects out of the way.
    /// </summary>
    public static UnityEngine.Vector3 RESET_POSITION        = new UnityEngine.Vector3(1000.0f, 1000.0f, 1000.0f);
    public static UnityEngine.Vector3 ZERO_POSITION         = new UnityEngine.Vector3(0.0f, 0.0f, 0.0f);
}
