// The player: a console program standing in for the engine's player. It builds the first scene and runs frames until the game quits.
using System;
using System.IO;
using EngineStandIn;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Unity sets the persistent data path per platform; this player reads
            // PERSISTENT_DATA_PATH, else ./PersistentData.
            Engine.PersistentDataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
                ?? Path.Combine(Environment.CurrentDirectory, "PersistentData");
            int maxFrames = int.MaxValue;
            int i = Array.IndexOf(args, "--frames");
            if (i >= 0 && i + 1 < args.Length)
            {
                maxFrames = int.Parse(args[i + 1]);
            }
            if (!Scenes.Register())
            {
                Console.WriteLine("Player: no first scene is registered yet; nothing to run.");
                return 0;
            }
            int scene = Array.IndexOf(args, "--scene");
            Engine.Boot(scene >= 0 && scene + 1 < args.Length ? args[scene + 1] : Scenes.FirstScene, Scenes.GameAssembly, typeof(Engine).Assembly);
            int input = Array.IndexOf(args, "--input");
            InputScript script = input >= 0 && input + 1 < args.Length ? new InputScript(args[input + 1]) : null;
            // Unlike the Unity player, this loop also stops after the --frames count.
            for (int frame = 0; frame < maxFrames && !Engine.QuitRequested; frame++)
            {
                if (script != null)
                {
                    script.Apply(frame);
                }
                Engine.Step();
            }
            bool quit = Engine.QuitRequested;
            Console.WriteLine(quit ? "Player: the game quit." : "Player: stopped after " + maxFrames + " frames.");
            return 0;
        }
    }
}
