using UnityEngine;

// Useful for ensuring correct world space positions and orientations of multiple interacting Particles or other spatially sensitive graphics

public class TransformParser : MonoBehaviour
{
    [System.Serializable]
    public class NameTransformPair
    {
        public string Name;
        public Transform Transform;
    }

    [SerializeField] private NameTransformPair[] pairs;

    void Update ()
    {
        // Looked up every frame. Objects without a renderer or material do nothing.
        Renderer r = GetComponent<Renderer>();
        if (!r)
            return;

        // sharedMaterial changes the asset shared by every renderer that uses it.
        Material m = r.sharedMaterial; 
        if (!m)
            return;

        foreach (NameTransformPair p in pairs)
        {
            Vector3 worldPosition = p.Transform.position;
            Quaternion worldOrientation = p.Transform.rotation;
            // Passes the world-to-local matrix with unit scale, so shaders can turn world
            // positions into each transform's space.
            Matrix4x4 worldToLocal = Matrix4x4.Inverse(Matrix4x4.TRS(worldPosition, worldOrientation, Vector3.one));
            m.SetMatrix(p.Name, worldToLocal);
        }  

    }
}
