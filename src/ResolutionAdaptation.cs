/*
 * On Start, fits an orthographic camera to the device's aspect ratio, scaling its size and moving
 * it down in proportion to how much taller the screen is than 16:9.
 */
using UnityEngine;
using KLFrame;

[Singleton]
public class ResolutionAdaptation : KLBehavior
{
    public Vector2 vet_reso = new Vector2(1080, 1920);
    public Camera cam;

    Resolution sim_resolution;
    float diff;

    void Start()
    {
        sim_resolution = new Resolution() { width = (int)vet_reso.x, height = (int)vet_reso.y };

        Adaptate();
    }

    public void Adaptate()
    {
        Resolution resolution = Screen.currentResolution;

        float vet_size = 960;
        float vet_currentRatio = 1.7777777f;
        float rat = (float)resolution.height / resolution.width; // 计算当前设备屏幕的比例

        // Example: 1080x2340 gives rat 2.1667 and diff 1.21875, so the size becomes 1170 and y
        // becomes -210; a 16:9 screen gives diff 1, size 960 and y 0.
        diff = rat / vet_currentRatio;
        float y = -vet_size * (diff - 1);
        float orth_size = vet_size * diff;

        cam.transform.position = new Vector3(cam.transform.position.x, y, cam.transform.position.z);

        cam.orthographicSize = orth_size;
    }

    public float GetIncrementScale()
    {
        return diff;        
    }
}
