using UnityEngine;

/**
 * The faction flag shown with a character.
 */
public class Flag : GridSprite
{
}
