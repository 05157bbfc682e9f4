using UnityEngine;

namespace Assets.Scripts.Utility
{
    /// <summary>
    /// Moves its renderer's material in the render queue by Offset, so menu screens stacked on top
    /// of each other draw in order.
    /// </summary>
    public class RenderQueueOffeset : MonoBehaviour
    {
        public int Offset;

        private void Start()
        {
            Renderer targetRenderer = GetComponent<Renderer>();
            if (targetRenderer != null && Offset != 0)
            {
                targetRenderer.material.renderQueue += Offset;
            }
        }
    }
}
