/*
 * On start, spawns count copies of the prefab at this object's position, one every interval
 * seconds. Each copy gets its own coroutine that glides it to the target over time seconds. After
 * that it hands the copy back to physics with a random sideways push.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BeadSort.Demo
{
    public class BeadSpawn : MonoBehaviour
    {
        public float time = 1;
        public int count = 10;
        public float interval = 0.05f;//50ms

        public GameObject pfb;
        public Transform target;

        private void Start()
        {
            StartCoroutine(Spawn(interval, count, pfb));
        }

        private IEnumerator Spawn(float interval, int count, GameObject pfb)
        {
            for (; count > 0;)
            {
                GameObject bead = Instantiate(pfb, transform.position, Quaternion.identity);
                // The target's position is read once here, so later moves of the target are not
                // followed by this bead.
                StartCoroutine(Move(bead.transform, time, target.position));
                count--;
                yield return new WaitForSeconds(interval);
            }
        }

        private IEnumerator Move(Transform mover, float time, Vector3 target)
        {
            Rigidbody rb = mover.GetComponent<Rigidbody>();
            if (rb)
            {
                // Kinematic while gliding so gravity and collisions don't fight the position
                // writes.
                rb.isKinematic = true;
            }

            float pass = 0;
            var sPos = mover.position;

            for (;;)
            {
                pass += Time.deltaTime;
                // The final frame snaps exactly to the target; with time at or below zero this
                // happens on the first frame.
                if (pass > time)
                {
                    mover.position = target;
                    if (rb)
                    {
                        rb.isKinematic = false;
                        var push = Random.insideUnitSphere;
                        // With y zeroed the push is horizontal and at most 1 long, giving a speed
                        // of up to 10.
                        push.y = 0;
                        rb.velocity = push * 10;
                    }
                    yield break;
                }
                mover.position = Vector3.Lerp(sPos, target, pass / time);

                yield return null;
            }
        }
    }
}
