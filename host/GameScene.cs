// The game table scene (GameUI) and its prefabs.
using UnityEngine;
using UnityEngine.UI;
using static Build;

static partial class Scenes
{
    static void GameUI()
    {
        Go("GameUI");
    }
}
