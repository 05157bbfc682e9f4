/*
 * Serializable holder for a single build version string.
 */
using System;

namespace Assets.Scripts
{
    [Serializable]
    public class BuildInfo
    {
        public string Version;
    }
}
