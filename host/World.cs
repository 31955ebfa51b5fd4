// The world objects of scene 1 that the jobs need, placed near the player's spawn point. Each part of the
// world is built in its own file (World<Part>.cs).
using UnityEngine;

public static partial class World
{
    public static void Build(Transform player, GameObject gameController)
    {
        Menus(player, gameController);
        Saving(player, gameController);
        Usables(player, gameController);
        Combat(player, gameController);
        Enemies(player, gameController);
        Story(player, gameController);
        Systems(player, gameController);
    }

    static partial void Menus(Transform player, GameObject gameController);
    static partial void Saving(Transform player, GameObject gameController);
    static partial void Usables(Transform player, GameObject gameController);
    static partial void Combat(Transform player, GameObject gameController);
    static partial void Enemies(Transform player, GameObject gameController);
    static partial void Story(Transform player, GameObject gameController);
    static partial void Systems(Transform player, GameObject gameController);
}
