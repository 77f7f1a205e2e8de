using UnityEngine;
using UnityEngine.EventSystems;

namespace HideSeek
{
    /// <summary>
    /// The input module for the tvOS remote: its pointer is the menu cursor instead of the mouse.
    /// </summary>
    public class CursorStandaloneInputModule : StandaloneInputModule
    {
        public static Vector2 cursorPosition { get; set; }

        protected override Vector2 GetPointerPosition()
        {
            return cursorPosition;
        }
    }
}
