/*
 * Drives a car's scripted motion each frame from a state value. Update picks an AnimationCar entry
 * by fixed slot (0 for IDLE, 1 for START, 2 for FINISH) and calls its matching method. Each entry
 * eases its first object along x with SmoothDamp toward StartPosition.x or EndPosition.x, and
 * spins the other objects by Rotation. The damping speed is kept per entry across frames, so when
 * an entry switches target it carries its current speed into the new move.
 */
using UnityEngine;

namespace DraleNor
{
    public class AnimationControllCar : MonoBehaviour
    {
        /// <summary>
        /// Starts as NONE from the constructor; NONE and any other unlisted value leave Update
        /// doing nothing.
        /// </summary>
        public Enumerators.AnimationCar StatAnimation;
        /// <summary>
        /// Indexed by state, so START needs at least two entries and FINISH at least three.
        /// </summary>
        public AnimationCar[] Animations;
        /// <summary>
        /// Passed to StartAnimation as isStop; once the car has reached x -4, true sends it on
        /// toward EndPosition.x.
        /// </summary>
        public bool StartStop;

        public AnimationControllCar()
        {
            StatAnimation = Enumerators.AnimationCar.NONE;
        }

        private void Update()
        {
            switch (StatAnimation)
            {
                case Enumerators.AnimationCar.IDLE:
                    Animations[0].IdleAnimation();
                    break;
                case Enumerators.AnimationCar.START:
                    Animations[1].StartAnimation(StartStop);
                    break;
                case Enumerators.AnimationCar.FINISH:
                    Animations[2].FinishAnimation();
                    break;
            }
        }
    }

    [System.Serializable]
    public class AnimationCar
    {
        public string Name;
        public GameObject[] Objects;
        public Vector3 StartPosition;
        public Vector3 EndPosition;
        public Vector3 Rotation;
        public float Timers = 1f;
        /// <summary>
        /// Holds the x speed that SmoothDamp reads and rewrites on every call, which keeps the
        /// easing continuous between frames.
        /// </summary>
        private float yVelocity;

        public void IdleAnimation()
        {
            // Snaps to the whole StartPosition, including y and z, on every frame while idle.
            Objects[0].transform.position = StartPosition;
        }

        public void StartAnimation(bool isStop = false)
        {
            // Eases toward StartPosition.x only while x is below -4; from x -4 upward, the stop
            // branch below takes over if isStop is set.
            if (Objects[0].transform.position.x < -4f)
            {
                Timers = 0.5f;
                float Step = Mathf.SmoothDamp(Objects[0].transform.position.x, StartPosition.x, ref yVelocity, 0.8f);
                Objects[0].transform.position = new Vector3(Step, Objects[0].transform.position.y, Objects[0].transform.position.z);
            }
            else if (isStop)
            {
                // Movement toward EndPosition.x stops once x reaches 300.
                if (Objects[0].transform.position.x < 300f)
                {
                    Timers = 1f;
                    float Step = Mathf.SmoothDamp(Objects[0].transform.position.x, EndPosition.x, ref yVelocity, 0.5f);
                    Objects[0].transform.position = new Vector3(Step, Objects[0].transform.position.y, Objects[0].transform.position.z);
                }
            }

            // Index 0 is the moving object, so only the rest rotate; for example, Rotation (0, 0,
            // 1) turns them 100 degrees per second around z.
            for (int i = 1; i < Objects.Length; i++)
            {
                Objects[i].transform.Rotate(Rotation * 100f * Time.deltaTime);
            }
        }

        public void FinishAnimation()
        {
            // Eases toward EndPosition.x with a smooth time of 1 and halts past x 300, whatever
            // the state of isStop.
            if (Objects[0].transform.position.x < 300f)
            {
                float Step = Mathf.SmoothDamp(Objects[0].transform.position.x, EndPosition.x, ref yVelocity, 1f);
                Objects[0].transform.position = new Vector3(Step, Objects[0].transform.position.y, Objects[0].transform.position.z);
            }

            for (int i = 1; i < Objects.Length; i++)
            {
                Objects[i].transform.Rotate(Rotation * 100f * Time.deltaTime);
            }
        }
    }
}
