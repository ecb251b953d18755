/*
 * Holds build indices of the landing page, episode selector and level selector scenes.
 */
using UnityEngine;

public class Constants {

    public const int SCENE_LANDING_PAGE = 1;
    public const int SCENE_EPISODE_SELECTOR = 2;
    public const int SCENE_LEVEL_SELECTOR = 3;

}
