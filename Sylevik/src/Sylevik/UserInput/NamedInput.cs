/*
 * Looks up an object by path through NamedObjects. When the result is a GameObject, it sets input
 * on that object's InputObjects and those of all its descendants; otherwise nothing happens.
 */
using UnityEngine;
using System;
using Sylevik.Core;

namespace Sylevik.UserInput
{
    public static class NamedInput
    {
        public static void SetEnabled(String path, bool enabled)
        {
            GameObject g = NamedObjects.Find(path) as GameObject;
            if(g != null)
            {
                InputObject.SetEnabled(g,enabled);
            }
        }
    }
}
