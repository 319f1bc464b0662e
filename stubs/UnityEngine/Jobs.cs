// Stand-in for the Unity engine: the job system pieces the game uses (run at once on the main thread).
using UnityEngine;
using UnityEngine.Jobs;

namespace Unity.Collections
{
    public enum Allocator { Invalid, None, Temp, TempJob, Persistent }
}

namespace Unity.Jobs
{
    /// <summary>
    /// Complete does nothing, as Schedule has already called every Execute before returning.
    /// </summary>
    public struct JobHandle { public void Complete() { } }
}

namespace UnityEngine.Jobs
{
    public interface IJobParallelForTransform { void Execute(int index, TransformAccess transform); }

    public struct TransformAccess
    {
        readonly Transform t;
        internal TransformAccess(Transform t) { this.t = t; }
        /// <summary>
        /// Unlike Unity's TransformAccess, only rotation exists here.
        /// </summary>
        public Quaternion rotation { get => t.rotation; set => t.rotation = value; }
    }

    public struct TransformAccessArray
    {
        Transform[] items;
        public TransformAccessArray(Transform[] transforms) { items = (Transform[])transforms.Clone(); }
        public int length => items?.Length ?? 0;
        public Transform this[int index] => items[index];
        public void Dispose() { items = null; }
    }

    public static class IJobParallelForTransformExtensions
    {
        public static Unity.Jobs.JobHandle Schedule<T>(this T jobData, TransformAccessArray transforms) where T : struct, IJobParallelForTransform
        {
            for (int i = 0; i < transforms.length; i++) if (transforms[i]) jobData.Execute(i, new TransformAccess(transforms[i]));
            return new Unity.Jobs.JobHandle();
        }
    }
}
