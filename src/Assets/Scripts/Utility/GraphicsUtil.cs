using System.Collections.Generic;
using BombGame;
using UnityEngine;

namespace Assets.Scripts.Utility
{
    /// <summary>
    /// Window modes and screen resolutions for the graphics page.
    /// </summary>
    public static class GraphicsUtil
    {
        /// <summary>
        /// Windowed first, then full screen: the graphics page picks index 1 for full screen.
        /// </summary>
        public static readonly List<GraphicsMode> GraphicsModes = new List<GraphicsMode>
        {
            new GraphicsMode { FullScreen = false, Term = "Dossier/graphicsmode_windowed" },
            new GraphicsMode { FullScreen = true, Term = "Dossier/graphicsmode_fullscreen" }
        };

        /// <summary>
        /// The size the game is shown at now.
        /// </summary>
        public static Resolution GetCurrentResolution()
        {
            return new Resolution { width = Screen.width, height = Screen.height };
        }

        /// <summary>
        /// The display's resolutions, once per size and no narrower than the minimum aspect ratio,
        /// plus the current size, smallest first.
        /// </summary>
        public static List<Resolution> GetValidResolutions()
        {
            List<Resolution> valid = new List<Resolution>();
            int index;
            foreach (Resolution resolution in Screen.resolutions)
            {
                if (resolution.height > 0
                    && (float)resolution.width / resolution.height >= Constants.MIN_ASPECT_RATIO
                    && !ContainsResolution(valid, resolution, out index))
                {
                    valid.Add(new Resolution { width = resolution.width, height = resolution.height });
                }
            }

            Resolution current = GetCurrentResolution();
            if (!ContainsResolution(valid, current, out index))
            {
                valid.Add(current);
            }

            valid.Sort((a, b) => a.width != b.width ? a.width.CompareTo(b.width) : a.height.CompareTo(b.height));
            return valid;
        }

        /// <summary>
        /// Finds a resolution of the same width and height; index is -1 when there is none.
        /// </summary>
        public static bool ContainsResolution(List<Resolution> resolutions, Resolution resolution, out int index)
        {
            for (index = 0; index < resolutions.Count; index++)
            {
                if (resolutions[index].width == resolution.width && resolutions[index].height == resolution.height)
                {
                    return true;
                }
            }

            index = -1;
            return false;
        }
    }
}
