// The player's input parts: the mouse cursor of the input manager's mouse controls, and the input-buffer test scene.
using Assets.Scripts.Test;
using EngineStandIn;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        public const string InputBufferTestScene = "inputBufferTestScene";

        private static void RegisterInput()
        {
            Engine.RegisterScene(InputBufferTestScene, BuildInputBufferTestScene);
        }

        /// <summary>
        /// The input-buffer test scene: the tester's cube (button testButton2 starts a test of button 1) and a cube
        /// for each of button 1's events, green while it fires.
        /// </summary>
        private static void BuildInputBufferTestScene()
        {
            Make<InputBufferTester>("InputBufferTester").gameObject.AddComponent<MeshRenderer>().sharedMaterial = Blank();
            foreach (InputCube.InputEventEnum inputEvent in new[] { InputCube.InputEventEnum.Down, InputCube.InputEventEnum.Pressed, InputCube.InputEventEnum.Released })
            {
                InputCube cube = Make<InputCube>("InputCube" + inputEvent);
                cube.gameObject.AddComponent<MeshRenderer>().sharedMaterial = Blank();
                cube.InputEvent = inputEvent;
                cube.Color = Color.green;
                cube.ButtonNum = 1;
            }
        }

        /// <summary>The mouse cursor: the quad's blank material, and one arrow image with its hotspot for each of the 8 glance directions.</summary>
        private static KTMouseCursor BuildMouseCursor(GameObject parent)
        {
            KTMouseCursor cursor = Make<KTMouseCursor>("Cursor", parent);
            cursor.gameObject.AddComponent<MeshRenderer>().sharedMaterial = Blank();
            cursor.ArrowTextures = new Texture2D[8];
            cursor.ArrowTextureHotspots = new Vector2[8];
            for (int i = 0; i < 8; i++)
            {
                cursor.ArrowTextures[i] = new Texture2D(2, 2) { name = "Arrow" + i };
                cursor.ArrowTextureHotspots[i] = new Vector2(1f, 1f);
            }
            return cursor;
        }
    }
}
