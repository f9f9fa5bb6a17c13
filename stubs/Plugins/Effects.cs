// Stand-ins for renderer-side effect assets: the VHS camera effect and the vector grid. They only
// hold the fields the game sets; nothing is drawn.
using UnityEngine;

public class VHS_Effect : MonoBehaviour
{
    public float _textureIntensity;
}

public class VectorGrid : MonoBehaviour
{
}

public class VectorGridForce : MonoBehaviour
{
    public VectorGrid m_VectorGrid;
}
