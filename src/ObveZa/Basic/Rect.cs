/*
 * Holds one shared, mutable UnityEngine.Rect that any code may overwrite.
 */
using UnityEngine;

namespace ObveZa.Basic
{
    public static class Rect
    {
        public static UnityEngine.Rect temporary;
    }
}
