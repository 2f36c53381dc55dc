/*
 * A trick's gesture; the asset's name is the trick's name and its localization key.
 */
using UnityEngine;

namespace Fenrivel.Trick
{
    public class GesturePattern : ScriptableObject
    {
    }
}
