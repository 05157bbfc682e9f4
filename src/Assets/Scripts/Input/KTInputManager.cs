/*
 * Creates and owns every input-control component, tracks the active InControl devices and routes
 * selection, rotation and haptic requests to whichever control type is current. Awake allows only
 * one instance and keeps it across scene loads. It builds two SelectableManagers, the in-game
 * manual controls, and one control component for each type the platform supports, then picks the
 * starting control type. SetControlType disables the gaze, 3DOF, mouse and motion components,
 * enables the requested one and records it as currentControls. Most public methods simply forward
 * to currentControls, SelectableManager or hapticUtil. Device attach and detach events update the
 * static primary and second-screen device fields and, in manual mode, the manual controls' device
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using InControl;
using log4net;
using UnityEngine;
using Events;

    public class KTInputManager : MonoBehaviour
    {
        /// <summary>
        /// Static, so it is shared by every instance and usable from the static LogActiveDevice.
        /// </summary>
        protected static ILog logger = LogManager.GetLogger(typeof (KTInputManager));

        /// <summary>
        /// Backing field for RootSelectable; assign through the property so interaction is enabled
        /// or disabled along with it.
        /// </summary>
        protected Selectable rootSelectable;

        public GameObject GamepadControlsPrefab;
        public GameObject GazeControlsPrefab;
        public GameObject MouseControlsPrefab;
        public GameObject MotionControlsPrefab;


        public GameObject SelectableManagerPrefab;

        public GameObject InGameManualControlsPrefab;

        public Action OnControlTypeChanged;

        /// <summary>
        /// Starts as InputDevice.Null rather than null; ForceCurrentDevice replaces it, and
        /// OnDeviceDetached resets it to Null when the primary device is unplugged.
        /// </summary>
        public static InputDevice CurrentDevice = InputDevice.Null;

        /// <summary>
        /// Starts with one Null entry. OnDeviceDetached adds Null back whenever removing a device
        /// would empty the list, so that path always leaves at least one entry for
        /// ForceCurrentSecondScreenDevices to log as entry 0.
        /// </summary>
        public static List<InputDevice> CurrentSecondScreenDevices = new List<InputDevice> {
            InputDevice.Null
        };

        /// <summary>
        /// Set by SetControlType to the component of the chosen type; IsActiveController compares
        /// against it, and most forwarding methods below call it without a null check.
        /// </summary>
        protected AbstractControls currentControls;
        /// <summary>
        /// Static, so its value outlives this instance. Awake passes it back into SetControlType,
        /// so a new manager starts on the type the previous one last used (Gaze by default).
        /// </summary>
        protected static ControlType currentControlType = ControlType.Gaze;

        public GameObject TouchControlsPrefab;
        protected AbstractHapticUtil hapticUtil;
        /// <summary>
        /// Set by SetManualMode. While it is true, every device attach or detach re-sends the full
        /// device list to InGameManualControls.
        /// </summary>
        protected bool isExclusivelyManualMode;

        /// <summary>
        /// Assigned in Awake and cleared in OnDestroy; Awake throws if it is already set.
        /// </summary>
        public static KTInputManager Instance { get; protected set; }

        /// <summary>
        /// The setter runs its enable or disable step even when the value has not changed. Null
        /// clears the selection and disables interaction on the current controls; any other value
        /// re-enables interaction.
        /// </summary>
        public Selectable RootSelectable {
            get {
                return rootSelectable;
            }
            set {
                if (rootSelectable != value) {
                    rootSelectable = value;
                }

                if (rootSelectable == null) {
                    SelectableManager.ClearSelection();
                    if (currentControls != null) {
                        currentControls.DisableInteraction();
                    }
                }
                else {
                    if (currentControls != null) {
                        currentControls.EnableInteraction();
                    }
                }
            }
        }

        public GamepadControls GamepadControls { get; protected set; }
        public GazeControls GazeControls { get; protected set; }

        public TouchpadControls TouchpadControls { get; protected set; }
        /// <summary>
        /// Taken from the 3DOF controls in Awake rather than created separately; stays null when
        /// 3DOF is unsupported.
        /// </summary>
        public TouchpadControls ThreeDOFTouchpadControls { get; protected set; }

        public MouseControls MouseControls { get; protected set; }
        public MotionControls MotionControls { get; protected set; }

        public SelectableManager SelectableManager { get; protected set; }

        public InteractiveManualControls InGameManualControls { get; protected set; }
        public SelectableManager ManualSelectableManager { get; protected set; }

        /// <summary>
        /// The backing field is static. OnControlTypeChanged fires only when the new value differs
        /// from the old one, so setting the same type twice raises no event.
        /// </summary>
        public ControlType CurrentControlType {
            get { return currentControlType; }
            protected set {
                ControlType controlType = currentControlType;
                currentControlType = value;
                if (currentControlType != controlType && OnControlTypeChanged != null) {
                    OnControlTypeChanged();
                }
            }
        }

        public ThreeDOFControls ThreeDOFControls { get; protected set; }
        public TouchControls TouchControls { get; protected set; }

        /// <summary>
        /// Creation order matters: both SelectableManagers exist before any control component, and
        /// all control components exist before SetControlType runs, because SetControlType enables
        /// them and reads GetCurrentSelectable from SelectableManager.
        /// </summary>
        private void Awake() {
            if ( Instance != null ) {
                throw new Exception( "Tried to instantiate a second Input Manager!" );
            }
            Instance = this;

            // Together with the check above, this keeps exactly one manager alive across scene
            // loads.
            DontDestroyOnLoad( gameObject );

            SelectableManager = Instantiate( SelectableManagerPrefab ).GetComponent<SelectableManager>();
            SelectableManager.transform.parent = transform;

            // A second manager built from the same prefab, used only by the in-game manual
            // controls so their selection stays separate from the main one.
            ManualSelectableManager = Instantiate( SelectableManagerPrefab ).GetComponent<SelectableManager>();
            ManualSelectableManager.transform.parent = transform;

            InGameManualControls = Instantiate( InGameManualControlsPrefab ).GetComponent<InteractiveManualControls>();
            InGameManualControls.transform.parent = transform;
            InGameManualControls.SelectableManager = ManualSelectableManager;

            if ( GamepadControlsPrefab != null && AbstractPlatformUtil.Instance.IsControlTypeSupported( ControlType.Gamepad ) ) {
                GamepadControls = Instantiate( GamepadControlsPrefab ).GetComponent<GamepadControls>();
                GamepadControls.transform.parent = transform;
            }
            // 3DOF does not use an inspector prefab; the platform supplies it, and
            // GetComponentInChildren also finds the component on a child object. Unlike the
            // gamepad controls, the instance is not parented under this manager.
            if ( AbstractPlatformUtil.Instance.IsControlTypeSupported( ControlType.ThreeDOF ) ) {
                GameObject threeDOFControlsPrefab = AbstractPlatformUtil.Instance.GetThreeDOFControlsPrefab();
                ThreeDOFControls = Instantiate( threeDOFControlsPrefab ).GetComponentInChildren<ThreeDOFControls>();
                ThreeDOFTouchpadControls = ThreeDOFControls.TouchpadControls;
            }
            if ( GazeControlsPrefab != null && AbstractPlatformUtil.Instance.IsControlTypeSupported( ControlType.Gaze ) ) {
                // Added as a component on this GameObject rather than instantiated. It is created
                // only when gaze is both assigned and supported.
                TouchpadControls = gameObject.AddComponent<TouchpadControls>();
                TouchpadControls.transform.parent = transform;
                GazeControls = Instantiate( GazeControlsPrefab ).GetComponent<GazeControls>();
            }
            if ( MouseControlsPrefab != null && AbstractPlatformUtil.Instance.IsControlTypeSupported( ControlType.Mouse ) ) {
                MouseControls = Instantiate( MouseControlsPrefab ).GetComponent<MouseControls>();
            }
            if ( TouchControlsPrefab != null && AbstractPlatformUtil.Instance.IsControlTypeSupported( ControlType.Touch ) ) {
                TouchControls = Instantiate( TouchControlsPrefab ).GetComponent<TouchControls>();
            }
            if ( MotionControlsPrefab != null && AbstractPlatformUtil.Instance.IsControlTypeSupported( ControlType.Motion ) ) {
                MotionControls = Instantiate( MotionControlsPrefab ).GetComponent<MotionControls>();
            }

            // Picks Gamepad only when it is the sole option. The check uses the gaze, mouse and
            // motion prefab fields but the created 3DOF component. Example: only
            // GamepadControlsPrefab is assigned and 3DOF is unsupported, so the result is Gamepad.
            // In every other case the previously stored type is reapplied (Gaze on first run).
            if ( GazeControlsPrefab == null && ThreeDOFControls == null && MouseControlsPrefab == null && MotionControlsPrefab == null && GamepadControlsPrefab != null ) {
                SetControlType( ControlType.Gamepad );
            } else {
                SetControlType( currentControlType );
            }

            // InControl raises these for every device plugged in or removed; the handlers keep
            // CurrentDevice and CurrentSecondScreenDevices pointing at connected devices.
            InputManager.OnDeviceAttached += OnDeviceAttached;
            InputManager.OnDeviceDetached += OnDeviceDetached;
            // Turns on InControl's XInput device support.
            InputManager.EnableXInput = true;

            GameEvents.OnGameStateChange += OnGameStateChange;

            logger.Debug("creating haptic");
            // This runs after SetControlType, so it replaces any haptic util that SetControlType's
            // Motion case created a moment earlier.
            hapticUtil = AbstractPlatformUtil.Instance.CreateHapticUtil();

            StartCoroutine( PostIncontrolSetup() );
        }

        /// <summary>
        /// Yields at the end of each frame until InControl reports IsSetup, then ends without doing
        /// anything further.
        /// </summary>
        private IEnumerator PostIncontrolSetup() {
            /* After the first frame, the input manager has been setup. */
            while ( ! InputManager.IsSetup ) {
                yield return new WaitForEndOfFrame();
            }
        }

        private void OnDestroy() {
            // Clearing the static reference lets a later instance pass the single-instance check
            // in Awake.
            Instance = null;
        }

        /// <summary>
        /// Gaze and 3DOF controls are handed to the player's camera rig. Mouse, touch and motion
        /// controls are reparented under the player's active center transform with zero local
        /// offset and identity rotation, so they follow it exactly. Call this again whenever the
        /// player controller changes.
        /// </summary>
        public void SetPlayerController(PlayerController playerController) {
            if ( GazeControls != null ) {
                playerController.CameraRig.AddGazeControls( GazeControls );
            }
            if ( ThreeDOFControls != null ) {
                playerController.CameraRig.AddThreeDOFControls( ThreeDOFControls );
            }
            if ( MouseControls != null ) {
                MouseControls.gameObject.transform.parent = playerController.GetActiveCenterTransform();
                MouseControls.gameObject.transform.localPosition = Vector3.zero;
                MouseControls.gameObject.transform.localRotation = Quaternion.identity;
            }
            if ( TouchControls != null ) {
                TouchControls.gameObject.transform.parent = playerController.GetActiveCenterTransform();
                TouchControls.gameObject.transform.localPosition = Vector3.zero;
                TouchControls.gameObject.transform.localRotation = Quaternion.identity;
            }
            if ( MotionControls != null ) {
                MotionControls.gameObject.transform.parent = playerController.GetActiveCenterTransform();
                MotionControls.gameObject.transform.localPosition = Vector3.zero;
                MotionControls.gameObject.transform.localRotation = Quaternion.identity;            
            }
        }

        /// <summary>
        /// Writes the InControl platform, the device count, each device's support status, and then
        /// the primary and second-screen devices to the log.
        /// </summary>
        public void LogInputStatus() {
            logger.InfoFormat("InControl Platform: {0}", InputManager.Platform);
            logger.InfoFormat("InControl Devices: {0}", InputManager.Devices.Count);
            foreach (InputDevice device in InputManager.Devices) {
                logger.InfoFormat("{0} ({1}): {2}", device.Name, device.Meta, device.IsSupportedOnThisPlatform ? "Supported" : "Not Supported");
            }
            LogActiveDevice( DeviceTypeEnum.Primary );
            LogActiveDevice( DeviceTypeEnum.SecondScreen );
        }

        /// <summary>
        /// In manual mode the manual controls get a fresh copy of InControl's whole device list,
        /// not just the new device.
        /// </summary>
        protected void OnDeviceAttached(InputDevice device) {
            logger.InfoFormat("Device attached: {0} ({1}) [{2}] [Platform: {3}]", device.Name, device.Meta, device.IsSupportedOnThisPlatform ? "Supported" : "Not Supported", InputManager.Platform);
            if( isExclusivelyManualMode ) {
                InGameManualControls.ReplaceWithNewDevices(new List<InputDevice>( InputManager.Devices ) );
            }
        }

        /// <summary>
        /// A device found in the second-screen list is removed from it, and Null is added back if
        /// the list would be empty. Example: with [A] and A unplugged, the list becomes [Null] and
        /// is pushed again. Otherwise, if the device was the primary one, the primary falls back to
        /// Null. A device is never checked against both.
        /// </summary>
        protected void OnDeviceDetached(InputDevice device) {
            logger.InfoFormat("Device detached: {0} ({1}) [{2}] [Platform: {3}]", device.Name, device.Meta, device.IsSupportedOnThisPlatform ? "Supported" : "Not Supported", InputManager.Platform);
            if( isExclusivelyManualMode ) {
                InGameManualControls.ReplaceWithNewDevices(new List<InputDevice>( InputManager.Devices ) );
            }
            if ( CurrentSecondScreenDevices.Contains( device ) ) {
                CurrentSecondScreenDevices.Remove( device );
                if ( CurrentSecondScreenDevices.Count == 0 ) {
                    CurrentSecondScreenDevices.Add( InputDevice.Null );
                }
                ForceCurrentSecondScreenDevices( CurrentSecondScreenDevices );
            } else if ( CurrentDevice == device ) {
                ForceCurrentDevice( InputDevice.Null );
            }
        }

        /// <summary>
        /// Stops vibration on the outgoing device before switching. The new device reaches
        /// GamepadControls only when it is a real device and the gamepad controls exist and are
        /// initialized; Null is stored but never sent there.
        /// </summary>
        protected void ForceCurrentDevice(InputDevice currentDevice) {
            if ( CurrentDevice != null ) {
                StopVibrate();
            }
            CurrentDevice = currentDevice;
            if ( CurrentDevice != null && CurrentDevice != InputDevice.Null && GamepadControls != null && GamepadControls.Initialized ) {
                GamepadControls.SetDevice( CurrentDevice );
            }
            logger.InfoFormat( "Current device changed to {0}!", currentDevice.Name );
            LogActiveDevice( DeviceTypeEnum.Primary );
        }

        /// <summary>
        /// Stores the list object itself, not a copy, so later changes the caller makes to that
        /// list also affect this static field. The log line names entry 0 and counts the rest; for
        /// example, 3 devices log as the first name "(and 2 more)".
        /// </summary>
        protected void ForceCurrentSecondScreenDevices( List<InputDevice> secondScreenDevices ) {
            CurrentSecondScreenDevices = secondScreenDevices;
            if ( SecondScreenManager.Instance != null ) {
                SecondScreenManager.Instance.SecondScreenControls.SetDevices( CurrentSecondScreenDevices );
            }
            logger.InfoFormat( "Current SecondScreen device changed to {0} (and {1} more)!", secondScreenDevices[ 0 ].Name, secondScreenDevices.Count - 1 );
            LogActiveDevice( DeviceTypeEnum.SecondScreen );
        }

        /// <summary>
        /// Public entry point; it does no more than the protected version.
        /// </summary>
        public void SetCurrentDevice( InputDevice currentDevice ) {
            ForceCurrentDevice( currentDevice );
        }

        public void SetCurrentSecondScreenDevices( List<InputDevice> secondScreenDevices ) {
            ForceCurrentSecondScreenDevices( secondScreenDevices );
        }

        protected enum DeviceTypeEnum {
            Primary,
            SecondScreen
        }

        /// <summary>
        /// Static because it reads only the static device fields and logger. The primary branch
        /// logs a null device separately; the second-screen branch logs every entry in the list.
        /// </summary>
        private static void LogActiveDevice(DeviceTypeEnum deviceType) {
            string deviceName = deviceType == DeviceTypeEnum.Primary ? "Active device" : "Active SecondScreen device";
            if ( deviceType == DeviceTypeEnum.Primary ) {
                var device = CurrentDevice;
                if ( device != null ) {
                    logger.InfoFormat("{0}: {1} ({2}) [{3}] [Platform: {4}]", deviceName, device.Name, device.Meta, device.IsSupportedOnThisPlatform ? "Supported" : "Not Supported", InputManager.Platform);
                } else {
                    logger.InfoFormat("{0} is null! [Platform: {1}]", deviceName, InputManager.Platform);
                }
            } else {
                foreach ( var device in CurrentSecondScreenDevices ) {
                    logger.InfoFormat("{0}: {1} ({2}) [{3}] [Platform: {4}]", deviceName, device.Name, device.Meta, device.IsSupportedOnThisPlatform ? "Supported" : "Not Supported", InputManager.Platform);
                }
            }
        }

        /// <summary>
        /// Returns without changing anything when the type is unsupported, when Motion is already
        /// current (motion can never be left), or when Motion is requested with firstSet false.
        /// Otherwise it disables gaze, 3DOF, mouse and motion, updates CurrentControlType, which
        /// fires OnControlTypeChanged before the new controls are enabled, and then enables the
        /// requested type. Gamepad re-highlights the current selectable; every other type deselects
        /// it first. Motion also switches SelectableManager to motion mode and creates a new haptic
        /// util.
        /// </summary>
        public void SetControlType(ControlType type, bool firstSet = false) {
            logger.DebugFormat("Requested setting control type to: {0}", type);
            if ( AbstractPlatformUtil.Instance.IsControlTypeSupported( type ) ) {
                if ( CurrentControlType == ControlType.Motion ) {
                    logger.DebugFormat( "Cannot switch from motion controls to other control types." );
                    return;
                }

                if ( !firstSet && type == ControlType.Motion ) {
                    logger.DebugFormat("Cannot switch to motion controls after loading screen.");
                    return;
                }

                if ( GazeControls != null ) {
                    GazeControls.Disable();
                }
                if ( ThreeDOFControls != null ) {
                    ThreeDOFControls.Disable();
                }
                if ( MouseControls != null ) {
                    MouseControls.Disable();
                }
                if ( MotionControls != null ) {
                    MotionControls.Disable();
                }

                logger.DebugFormat("Control type supported. Settting control type to: {0}", type);
                CurrentControlType = type;
                switch ( type ) {
                    case ControlType.Gaze:
                        if ( GetCurrentSelectable() != null ) {
                            GetCurrentSelectable().HandleDeselect( null );
                        }
                        currentControls = GazeControls;
                        GazeControls.Enable();
                        break;
                    case ControlType.ThreeDOF:
                        if ( GetCurrentSelectable() != null ) {
                            GetCurrentSelectable().HandleDeselect( null );
                        }
                        currentControls = ThreeDOFControls;
                        ThreeDOFControls.Enable();
                        break;
                    case ControlType.Gamepad:
                        currentControls = GamepadControls;
                        if ( GetCurrentSelectable() != null ) {
                            GetCurrentSelectable().HandleSelect(false);
                        }
                        break;
                    case ControlType.Mouse:
                        if ( GetCurrentSelectable() != null ) {
                            GetCurrentSelectable().HandleDeselect( null );
                        }
                        MouseControls.Enable();
                        currentControls = MouseControls;
                        break;
                    case ControlType.Touch:
                        if ( GetCurrentSelectable() != null ) {
                            GetCurrentSelectable().HandleDeselect( null );
                        }
                        TouchControls.Enable();
                        currentControls = TouchControls;
                        break;
                    case ControlType.Motion:
                        if ( GetCurrentSelectable() != null ) {
                            GetCurrentSelectable().HandleDeselect( null );
                        }
                        MotionControls.Enable();
                        currentControls = MotionControls;
                        SelectableManager.EnableMotionControls();
                        hapticUtil = AbstractPlatformUtil.Instance.CreateHapticUtil();
                        break;
                    default:
                        logger.ErrorFormat("Unsupported ControlType: {0}", type);
                        break;
                }
            } else {
                logger.Debug("Control type not supported. Not changing control type.");
            }
        }

        /// <summary>
        /// Reads the static field directly, so it reflects the type even across manager instances.
        /// </summary>
        public bool IsMotionControlMode() {
            return currentControlType == ControlType.Motion;
        }

        /// <summary>
        /// Forwards to the main SelectableManager, never to the manual one; the same holds for the
        /// rotation and face methods below.
        /// </summary>
        public Quaternion GetControlRotation() {
            return SelectableManager.GetControlWorldRotation();
        }

        public FaceEnum GetActiveFace() {
            return SelectableManager.GetActiveFace();
        }

        public void RotateBaseObject(Quaternion startingRotation, Quaternion targetRotation, float tweenTime) {
            SelectableManager.RotateBaseObject( startingRotation, targetRotation, tweenTime );
        }

        public void RotateControlsToFocus( Quaternion targetRotation, float tweenTime ) {
            SelectableManager.RotateControlsToFocus( targetRotation, tweenTime );
        }

        /// <summary>
        /// hapticUtil is first assigned in Awake, so calling this or the other haptic methods
        /// before Awake runs would find it unset.
        /// </summary>
        public void UpdateVibrate() {
            hapticUtil.HandleVibrate();
        }

        public void Vibrate(AbstractHapticUtil.HapticType type, float intensityModifier) {
            hapticUtil.Vibrate( type, intensityModifier );
        }

        public void AddExplosionVibration() {
            hapticUtil.Vibrate( AbstractHapticUtil.HapticType.Explosion, 1f );
        }

        /// <summary>
        /// Only the gamepad controls receive interaction punches; with no gamepad controls the call
        /// does nothing. The defaults give a full-strength punch of 0.75 s with a 0.3 s oscillation
        /// period.
        /// </summary>
        public void AddInteractionPunch(Vector3 pointOfContact, AbstractHapticUtil.HapticType hapticType = AbstractHapticUtil.HapticType.Interaction, float punchAmplitudeModifier = 1f,
            float punchDuration = 0.75f, float punchOscillationPeriod = 0.3f) {
            if ( GamepadControls != null ) {
                GamepadControls.AddInteractionPunch( pointOfContact, hapticType, punchAmplitudeModifier, punchDuration, punchOscillationPeriod );
            }
        }

        public Selectable GetCurrentSelectable() {
            return SelectableManager.GetCurrentSelectable();
        }

        public void Select(Selectable newSelectable) {
            SelectableManager.Select( newSelectable, false );
        }

        /// <summary>
        /// Held objects are also released from the motion controls, but only while they are the
        /// active controls.
        /// </summary>
        public void LetGo() {
            SelectableManager.LetGo();

            if ( MotionControls != null && IsActiveController( MotionControls ) ) {
                MotionControls.ReleaseObjects();
            }
        }

        /// <summary>
        /// Both trackers are cleared before the root default is selected. When motion controls are
        /// active, motion mode is re-enabled on SelectableManager afterwards and their own
        /// selection is cleared.
        /// </summary>
        public void SelectRootDefault() {
            if ( GazeControls != null ) {
                GazeControls.Tracker.ClearSelection();
            }
            if ( ThreeDOFControls != null ) {
                ThreeDOFControls.Tracker.ClearSelection();
            }
            SelectableManager.SelectRootDefault();
            if (IsActiveController(MotionControls)) {
                SelectableManager.EnableMotionControls();
                MotionControls.ClearSelection();
            }
        }

        public void HandleCancel() {
            SelectableManager.HandleCancel();
        }

        public void StopVibrate() {
            hapticUtil.StopVibrate();
        }

        public void LockSelection( Selectable selectable ) {
            SelectableManager.LockSelection( selectable );
        }

        public void UnlockSelection() {
            SelectableManager.UnlockSelection();
        }

        /// <summary>
        /// The switch to Gamepad goes through SetControlType and is subject to all of its checks.
        /// </summary>
        public void DisableGazeControls() {
            if ( GazeControls != null ) {
                GazeControls.Disable();
            }
            SetControlType( ControlType.Gamepad );
        }

        /// <summary>
        /// Reference comparison against the component stored by SetControlType.
        /// </summary>
        public bool IsActiveController(AbstractControls controls) {
            return controls == currentControls;
        }

        /// <summary>
        /// Setting RootSelectable to null already clears the selection and disables interaction;
        /// the selection is then cleared again along with the current controls' own selection.
        /// </summary>
        public void ClearSelection() {
            RootSelectable = null;
            SelectableManager.ClearSelection();
            currentControls.ClearSelection();
        }

        public void ResetRotation() {
            currentControls.ResetRotation();
        }

        /// <summary>
        /// Returns true unconditionally, whatever the control type.
        /// </summary>
        public bool ShouldRotateOnFocus() {
            return true;
        }

        public bool ShouldPushFloatingHoldablesBackFromCamera() {
            return currentControls.ShouldPushFloatingHoldablesBackFromCamera();
        }

        /// <summary>
        /// The only forwarder here that tolerates a null currentControls; it returns false in that
        /// case.
        /// </summary>
        public bool HighlightOnInteraction() {
            if ( currentControls == null ) {
                return false;
            }
            return currentControls.HighlightOnInteraction();
        }

        public void SetControlsMode(AbstractControls.ControlsMode mode) {
            currentControls.SetControlsMode( mode );
        }

        public virtual void SetMaxLaserDistance(float newMaxLaserDistance) {
            if ( ThreeDOFControls != null ) {
                ThreeDOFControls.SetMaxLaserDistance(newMaxLaserDistance);
            }
        }

        public virtual void ClearMaxLaserDistance() {
            if ( ThreeDOFControls != null ) {
                ThreeDOFControls.ClearMaxLaserDistance();
            }
        }

        /// <summary>
        /// Mouse view rotation is turned off only in the ModManager state and back on for every
        /// other state; the mouse selection is cleared on every state change.
        /// </summary>
        private void OnGameStateChange(SceneManager.State state) {
            if ( MouseControls != null ) {
                if ( state == SceneManager.State.ModManager ) {
                    MouseControls.AllowViewRotation = false;
                }
                else {
                    MouseControls.AllowViewRotation = true;
                }
                MouseControls.ClearSelection();
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so Escape alone is enough, and the controls' menu
        /// action is checked only when currentControls is set.
        /// </summary>
        public bool MenuHotkeyDown() {
            return UnityEngine.Input.GetKeyDown( KeyCode.Escape ) ||
                currentControls != null && currentControls.MenuActionPressed();
        }

        /// <summary>
        /// Turning manual mode on gives the manual controls a copy of every connected device.
        /// Turning it off restores the given root and selects the given selectable, both null by
        /// default. The flag is set last, so from then on attach and detach events follow the new
        /// mode.
        /// </summary>
        public void SetManualMode( bool on, Selectable rootSelectable = null, Selectable currentSelectable = null) {
            if ( on ) {
                InGameManualControls.ReplaceWithNewDevices( new List<InputDevice>( InputManager.Devices ) );
            }
            else {
                RootSelectable = rootSelectable;
                SelectableManager.Select(currentSelectable, false);
            }
            isExclusivelyManualMode = on;
        }
    }
