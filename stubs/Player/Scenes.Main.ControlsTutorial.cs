// The player's controls tutorial screens (unlock stage): the practice with its two devices, and the completion screen.
using EngineStandIn;
using TMPro;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        #region Controls tutorial

        private const string MainControlsDiagramPath = "Prefabs/ControlsTutorial/ControlsDiagram";

        private static void RegisterMainControlsTutorial()
        {
            Engine.RegisterPrefab("PC/" + MainControlsDiagramPath, BuildMainControlsDiagramGraphics);
        }

        /// <summary>
        /// The practice: the first device with a wire module, the second (hidden until placed) with a button module
        /// and a wire module, the hint texts and the two control diagrams. Its grid starts with the first device.
        /// </summary>
        private static ControlsTutorialScreen BuildMainControlsTutorialScreen()
        {
            ControlsTutorialScreen screen = Make<ControlsTutorialScreen>("ControlsTutorialScreen");
            Selectable selectable = screen.gameObject.AddComponent<Selectable>();
            screen.TutorialText = MainTutorialText("TutorialText", screen);
            screen.TutorialTextNonVR = MainTutorialText("TutorialTextNonVR", screen);
            screen.DiagramFront = MainControlsDiagram("DiagramFront", screen);
            screen.DiagramRotated = MainControlsDiagram("DiagramRotated", screen);

            screen.Bomb1 = MainTutorialDevice("Bomb1", screen.gameObject);
            Selectable wires1 = MainTutorialWires("WireModule", screen.Bomb1);
            MainGrid(screen.Bomb1, 1, wires1);

            screen.Bomb2 = MainTutorialDevice("Bomb2", screen.gameObject);
            TutorialButtonComponent button = Make<TutorialButtonComponent>("ButtonModule", screen.Bomb2.gameObject);
            MainSelectable(button.gameObject);
            button.button = MakePartPressableButton(button.gameObject);
            MainGrid(button.GetComponent<Selectable>(), 1, MainSelectable(button.button.gameObject));
            button.LED_Off = Child("LEDOff", button.gameObject);
            button.LidAnimator = Make<Animator>("Lid", button.gameObject);
            screen.Bomb2WireModule = MainTutorialWires("WireModule", screen.Bomb2);
            MainGrid(screen.Bomb2, 2, button.GetComponent<Selectable>(), screen.Bomb2WireModule);
            screen.Bomb2.gameObject.SetActive(false);

            screen.Bomb1PlacementAnchor = Child("Bomb1PlacementAnchor", screen.gameObject).transform;
            screen.Bomb1PlacementAnchor.localPosition = new Vector3(-0.3f, 0f, 0f);
            screen.Bomb1HoldableTarget = Make<HoldableTarget>("Bomb1HoldableTarget", screen.gameObject);
            MainGrid(selectable, 1, screen.Bomb1);
            // The second device joins the grid once placed; its parent is the screen from the start.
            screen.Bomb2.Parent = selectable;
            return screen;
        }

        /// <summary>A device the player picks up: a holdable whose children are its modules.</summary>
        private static Selectable MainTutorialDevice(string name, GameObject parent)
        {
            Selectable device = MainSelectable(Child(name, parent));
            device.gameObject.AddComponent<Rigidbody>();
            device.gameObject.AddComponent<FloatingHoldable>();
            return device;
        }

        /// <summary>A wire module of five wires (its Start drops the second), one slot each in a row.</summary>
        private static Selectable MainTutorialWires(string name, Selectable device)
        {
            TutorialWireSetComponent module = Make<TutorialWireSetComponent>(name, device.gameObject);
            Selectable selectable = MainSelectable(module.gameObject);
            module.wires = new System.Collections.Generic.List<SnippableWire>();
            for (int i = 0; i < 5; i++)
            {
                SnippableWire wire = Make<SnippableWire>("Wire" + i, module.gameObject);
                wire.gameObject.AddComponent<Selectable>();
                // Each colour is a group holding the whole and the snipped model (setting the colour drops the other groups).
                GameObject black = Child("Black", wire.gameObject);
                GameObject blue = Child("Blue", wire.gameObject);
                GameObject red = Child("Red", wire.gameObject);
                GameObject white = Child("White", wire.gameObject);
                GameObject yellow = Child("Yellow", wire.gameObject);
                wire.WireBlack = MainWireModel("Whole", black);
                wire.WireBlue = MainWireModel("Whole", blue);
                wire.WireRed = MainWireModel("Whole", red);
                wire.WireWhite = MainWireModel("Whole", white);
                wire.WireYellow = MainWireModel("Whole", yellow);
                wire.WireSnippedBlack = MainWireModel("Snipped", black);
                wire.WireSnippedBlue = MainWireModel("Snipped", blue);
                wire.WireSnippedRed = MainWireModel("Snipped", red);
                wire.WireSnippedWhite = MainWireModel("Snipped", white);
                wire.WireSnippedYellow = MainWireModel("Snipped", yellow);
                module.wires.Add(wire);
            }
            selectable.ChildRowLength = 4;
            selectable.Children = new Selectable[4];
            return selectable;
        }

        private static GameObject MainWireModel(string name, GameObject parent)
        {
            return Make<Highlightable>(name, parent).gameObject;
        }

        /// <summary>The hint texts, one a step, and the ping that draws the eye to a new one.</summary>
        private static ControlsTutorialText MainTutorialText(string name, ControlsTutorialScreen screen)
        {
            ControlsTutorialText text = Make<ControlsTutorialText>(name, screen.gameObject);
            text.Screen = screen;
            text.VisualPing = Make<VisualPing>("VisualPing", text.gameObject);
            text.VisualPing.gameObject.AddComponent<MeshFilter>();
            text.VisualPing.gameObject.AddComponent<MeshRenderer>();
            text.VisualPing.gameObject.AddComponent<VertexColor>();
            text.SelectBombText = Make<TextMeshPro>("SelectBomb", text.gameObject);
            text.CutWireText = Make<TextMeshPro>("CutWire", text.gameObject);
            text.SelectNewBombText = Make<TextMeshPro>("SelectNewBomb", text.gameObject);
            text.SelectNewBombAText = Make<TextMeshPro>("SelectNewBombA", text.gameObject);
            text.SelectNewBombBText = Make<TextMeshPro>("SelectNewBombB", text.gameObject);
            text.PressButtonText = Make<TextMeshPro>("PressButton", text.gameObject);
            text.PressButtonDeselectWiresText = Make<TextMeshPro>("PressButtonDeselectWires", text.gameObject);
            text.RotateText = Make<TextMeshPro>("Rotate", text.gameObject);
            text.InspectText = Make<TextMeshPro>("Inspect", text.gameObject);
            text.DeselectAndFinishText = Make<TextMeshPro>("DeselectAndFinish", text.gameObject);
            return text;
        }

        /// <summary>A controls diagram: its graphics come from the platform's prefab through a prefab override.</summary>
        private static ControlsDiagram MainControlsDiagram(string name, ControlsTutorialScreen screen)
        {
            ControlsDiagram diagram = Make<ControlsDiagram>(name, screen.gameObject);
            diagram.Screen = screen;
            diagram.GraphicsPrefabOverride = Make<PrefabOverride>("Graphics", diagram.gameObject);
            diagram.GraphicsPrefabOverride.PathToPrefab = MainControlsDiagramPath;
            return diagram;
        }

        private static GameObject BuildMainControlsDiagramGraphics()
        {
            ControlsDiagramGraphics graphics = Make<ControlsDiagramGraphics>("ControlsDiagram");
            graphics.BaseGraphic = MainDiagramLayer("Base", graphics.gameObject);
            graphics.Select = MainDiagramLayer("Select", graphics.gameObject);
            graphics.ChangeSelection = MainDiagramLayer("ChangeSelection", graphics.gameObject);
            graphics.Deselect = MainDiagramLayer("Deselect", graphics.gameObject);
            graphics.Rotate = MainDiagramLayer("Rotate", graphics.gameObject);
            graphics.Inspect = MainDiagramLayer("Inspect", graphics.gameObject);
            return graphics.gameObject;
        }

        private static ChildTransparency MainDiagramLayer(string name, GameObject parent)
        {
            ChildTransparency layer = Make<ChildTransparency>(name, parent);
            Make<TextMeshPro>("Label", layer.gameObject);
            return layer;
        }

        /// <summary>The completion screen: its text and one button that ends the unlock stage.</summary>
        private static ControlsTutorialComplete BuildMainControlsTutorialComplete()
        {
            ControlsTutorialComplete screen = Make<ControlsTutorialComplete>("ControlsTutorialComplete");
            Selectable selectable = screen.gameObject.AddComponent<Selectable>();
            screen.NonVRText = Localized(Make<TextMeshPro>("NonVRText", screen.gameObject)).gameObject;
            Selectable done = MainSelectable(Child("Continue", screen.gameObject));
            MainGrid(selectable, 1, done);
            return screen;
        }

        #endregion
    }
}
