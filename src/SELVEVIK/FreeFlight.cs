namespace SELVEVIK {
    using Frontline.ScriptableData;
    using Frontline.ScriptableData.Variables;
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class FreeFlight : MonoBehaviour {
        public bool isFreeFlightEnabled = true;

        public static FreeFlight Instance;
        /// <summary>
        /// Obstacle factor from the previous move; it feeds into the next speed update as well as
        /// the movement itself.
        /// </summary>
        private float slowdownFactor = 1f; // factor to be multiplied with the speed, in order to create smooth slow down animation when reaching obstacle
        public const float speed = 5f;
        [SerializeField] private ScriptableVariable<bool> checkCameraCollision;
        private float currentSpeed;
        private const float acceleration = .7f;
        private Camera activeCamera;
        private int collisionLayerMask;

        void Awake() {
            // Keeps only the first instance; a later copy removes just this component, not its
            // GameObject.
            if (Instance != null && Instance != this) {
                Destroy(this);
                return;
            }

            Instance = this;
            // The camera is captured once, so a main camera created or swapped later is not
            // followed.
            this.activeCamera = Camera.main;
            // 2^0 : default layer, 2^1 : Transparent FX layer, 2^4 : Water layer, 2^5 : UI layer
            collisionLayerMask = 1 << LayerMask.NameToLayer("Water"); // should not be default since camera itself is default, UI to avoid canvas collision hit, Transparent FX since there are particles and not sure about glass
        }

        void Update() {
            // Check if free flight is enabled or if any input field is focused
            if (!this.isFreeFlightEnabled || this.FocusOnInputs() || HotkeyManager.IsKey(HotKey.ResetCamera) || HotkeyManager.IsKey(HotKey.LocateSelection))
                return;

            // Get input values
            var movementChange = this.ProcessInput();

            // Move the camera based on the processed input
            this.MoveCamera(movementChange);
        }

        private Vector3 ProcessInput() {
            var upDownAmount = this.ProcessUpDownAmount();
            var keyWasPressed = this.IsKeyPressed();
            this.UpdateCurrentSpeed(keyWasPressed);
            return this.CalculateChange(upDownAmount);
        }

        private float ProcessUpDownAmount() {
            float upDownAmount = 0;
            if (HotkeyManager.IsKey(HotKey.MoveUp))
                upDownAmount += 1;
            if (HotkeyManager.IsKey(HotKey.MoveDown))
                upDownAmount -= 1;
            return upDownAmount;
        }

        private bool IsKeyPressed() {
            return HotkeyManager.IsKey(HotKey.MoveUp) || HotkeyManager.IsKey(HotKey.MoveDown) || Input.GetAxisRaw("Vertical") != 0 || Input.GetAxisRaw("Horizontal") != 0;
        }

        private void UpdateCurrentSpeed(bool keyWasPressed) {
            // Speed eases towards 5 at 0.7 per second of frame time and resets to 0 as soon as no
            // key is held.
            this.currentSpeed = keyWasPressed ? Mathf.Lerp(this.currentSpeed * slowdownFactor, speed, acceleration * Time.deltaTime) : 0;
            // Lerp only approaches the target, so near-equal values are snapped to exactly 5.
            if (keyWasPressed && Mathf.Abs(this.currentSpeed - speed) < 0.001f) {
                this.currentSpeed = speed;
            }
        }

        private Vector3 CalculateChange(float upDownAmount) {
            if (this.activeCamera == null)
                return Vector3.zero;
            var v = this.activeCamera.transform.forward * Input.GetAxisRaw("Vertical");
            var h = this.activeCamera.transform.right * Input.GetAxisRaw("Horizontal");
            var ud = this.activeCamera.transform.up * -upDownAmount; // Inverting the value to cause the value to go in the direction we want - When pressing up should go up.
            // Normalizing keeps diagonal input as fast as a single axis; zero input stays zero.
            var change = (v + h + ud).normalized * currentSpeed;
            return change;
        }

        private void MoveCamera(Vector3 change) {
            if (this.activeCamera == null)
                return;
            this.slowdownFactor = GetObstacleSlowdownFactor(change);
            // The camera's parent is moved, so the camera must have a parent or this throws.
            this.activeCamera.transform.parent.position += this.slowdownFactor * Time.deltaTime * change;
        }

        private bool FocusOnInputs() {
            return EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null;
        }

        /// <summary>
        /// Adds smoothness to camera movement by slowing down when hitting obstacles
        /// </summary>
        private float GetObstacleSlowdownFactor(Vector3 direction) {
            if (checkCameraCollision == null || !checkCameraCollision.Value)
                return 1f;

            // A zero vector stays zero after normalizing, so the raycast then has no direction.
            direction = direction.normalized;

            // Perform the raycast with a max distance of 1 unit
            if (Physics.Raycast(new Ray(activeCamera.transform.position, direction), out RaycastHit hit, 1f, collisionLayerMask)) {
                float distance = Vector3.Distance(hit.point, activeCamera.transform.position);
                // Use smoother interpolation (like InverseLerp with correct min and max values, maintaining the zero speed)
                return Mathf.InverseLerp(0.1f, 1f, distance);
            }

            // If no obstacle is detected, or the obstacle is further than a given distance (1 unit - set in max distance), return 1 (full speed)
            return 1f;
        }
    }
}
