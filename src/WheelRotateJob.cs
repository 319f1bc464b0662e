/*
 * Spins this object and the listed wheel transforms about Z with a parallel transform job. Start
 * builds the TransformAccessArray, each Update schedules a new job, LateUpdate waits for it to
 * finish, and OnDestroy frees the native array.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Jobs;
using Unity.Jobs;
using Unity.Collections;

public class WheelRotateJob : MonoBehaviour
{
    public List<Transform> list_wheel = new List<Transform>();

    private TransformAccessArray transformAcc;
    private RotationUpdate updateJob;
    private JobHandle handleRotate;

    void Start()
    {
        list_wheel.Add(transform);

        transformAcc = new TransformAccessArray(list_wheel.ToArray());
    }

    void Update()
    {
        updateJob = new RotationUpdate
        {
            deltaTime = Time.deltaTime,
            speed = 2f,
        };

        handleRotate = updateJob.Schedule(transformAcc);
    }

    private void LateUpdate()
    {
        handleRotate.Complete();
    }

    private void OnDestroy()
    {
        transformAcc.Dispose();
    }

    struct RotationUpdate : IJobParallelForTransform
    {
        public float deltaTime;

        public float speed;

        float fps;

        public void Execute(int index, TransformAccess transform)
        {
            // 360 / fps equals 360 * deltaTime / speed degrees per frame, one full turn every
            // speed seconds; e.g. deltaTime 0.02 gives fps 100 and 3.6 degrees per frame.
            fps = speed / deltaTime;
            // Only the Z angle is kept, so X and Y rotation are set to zero on every frame.
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, transform.rotation.eulerAngles.z + 360 / fps));
        }
    }
}
