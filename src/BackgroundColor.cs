/*
 * Draws a full-screen vertex-coloured backdrop on a separate GameObject that it creates, sizes to
 * the main camera's orthographic view and keeps in step with this component. The mesh is either a
 * flat four-vertex quad in one colour or a five-by-five grid whose corners mix color and colorB
 * according to gradientAngle and screen aspect. SetColor starts a one-second fade that Update
 * advances; LateUpdate then follows the transform and rewrites colours only when a colour or the
 * mode changed, rebuilding the mesh when the mode flips. OnDestroy frees the object and mesh it
 * made.
 */
using UnityEngine;

/// <summary>
/// Used to change background gradient at runtime.
/// </summary>
public class BackgroundColor : MonoBehaviour
{

    /// <summary>
    /// Set at the end of Awake; LateUpdate, OnEnable and OnDisable do nothing before it.
    /// </summary>
    private bool created = false;
    private GameObject meshObject;
    private Transform meshTransform;
    private Mesh mesh;
    public Material material;

    public Color color = Color.white;
    /// <summary>
    /// The last* fields record what was last written to the mesh, letting LateUpdate skip
    /// recolouring when nothing changed.
    /// </summary>
    private Color lastColor = Color.white;
    private Color targetColor = Color.white;

    /// <summary>
    /// When true, LateUpdate recolours every frame, which is how changes to gradientAngle or
    /// gradientSquarifyPow reach the mesh, since the last* checks do not track them.
    /// </summary>
    public bool forceUpdate = false;

    public Color colorB = Color.white;
    private Color lastColorB = Color.white;
    private Color targetColorB = Color.white;

    public bool useColorB = false;
    private bool lastUseColorB = false;

    public bool hsvLerp = false;
    /// <summary>
    /// On a square screen, -1 gives a bottom-to-top gradient, 0 a diagonal from bottom-left to
    /// top-right and 1 left to right; see UpdateMesh.
    /// </summary>
    [Range(-1, 1)]
    public float gradientAngle = 0;
    [Range(0, 1)]
    public float gradientSquarifyPow = 1;

    private bool animatingColor = false;
    private Color animInitColor = Color.white;
    private Color animInitColorB = Color.white;
    private float animStart = -1;

    /// <summary>
    /// Added to the followed z only in LateUpdate; Awake, OnEnable and OnDisable place the mesh at
    /// z 0.
    /// </summary>
    public float offSetZ = 0;

    /// <summary>
    /// The single-colour form leaves targetColorB as it was, so colorB keeps fading toward that
    /// value.
    /// </summary>
    public void SetColor(Color target, bool instant = false)
    {
        targetColor = target;
        animInitColor = color;
        animatingColor = true;
        animStart = Time.time;

        if (instant)
        {
            FinishTransition();
        }
    }

    public void SetColor(Color targetA, Color targetB, bool instant = false)
    {
        targetColor = targetA;
        animInitColor = color;
        targetColorB = targetB;
        animInitColorB = colorB;
        animatingColor = true;
        animStart = Time.time;

        if (instant)
        {
            FinishTransition();
        }
    }

    /// <summary>
    /// Snaps to the targets and writes the colours straight to the mesh instead of waiting for
    /// LateUpdate.
    /// </summary>
    public void FinishTransition()
    {
        color = targetColor;
        colorB = targetColorB;
        animatingColor = false;
        UpdateMesh();
    }

    void Update()
    {
        if (animatingColor)
        {
            // Elapsed seconds are the blend factor, so every fade lasts one second: 0.25 s after
            // SetColor the colour is a quarter of the way there.
            float timeSince = Time.time - animStart;
            if (timeSince >= 1)
            {
                FinishTransition();
            }
            else
            {
                color = Lerp(animInitColor, targetColor, timeSince);
                colorB = Lerp(animInitColorB, targetColorB, timeSince);
            }
        }
    }

    void LateUpdate()
    {
        if (created)
        {
            Vector3 position = transform.position;
            position.z += offSetZ;
            meshTransform.position = position;

            // The mesh object has no parent, so it does not inherit this object's activation; the
            // state is copied by hand.
            bool active = gameObject.activeSelf && gameObject.activeInHierarchy;
            if (meshObject.activeSelf != active)
            {
                meshObject.SetActive(active);
            }

            if (color != lastColor || useColorB != lastUseColorB || colorB != lastColorB || forceUpdate)
            {
                // Switching useColorB changes the vertex count between 4 and 25, so the topology
                // is rebuilt before recolouring.
                if (useColorB != lastUseColorB)
                {
                    CreateMesh();
                }
                UpdateMesh();
            }
        }
    }

    public void UpdateMesh()
    {
        Color[] colors;

        if (!useColorB)
        {
            colors = new Color[4] { color, color, color, color };
        }
        else
        {
            colors = new Color[25];
            // Corners 0 to 3 are bottom-left, top-left, bottom-right and top-right. On a square
            // screen the offset is 0, so angle 0 gives factors 0, 0.5, 0.5, 1, angle 1 gives 0, 0,
            // 1, 1 and angle -1 gives 0, 1, 0, 1.
            float angleTop = 1 - Mathf.Clamp(-gradientAngle, 0, 1);
            // Pulls corner factors toward the middle on non-square screens, fading out as the
            // angle turns negative: 1080x1920 portrait, pow 1, angle 0 gives (1 - 0.5625) * 0.5 =
            // 0.21875, so corners 0.21875, 0.71875, 0.28125, 0.78125.
            float squarifyDimOffset = (1 - ((float)Screen.width / Screen.height)) * gradientSquarifyPow * 0.5f * angleTop;
            float angleBottom = gradientAngle * 0.5f + 0.5f;
            colors[0] = Lerp(color, colorB, squarifyDimOffset);
            colors[1] = Lerp(color, colorB, 1 - angleBottom + squarifyDimOffset);
            colors[2] = Lerp(color, colorB, angleBottom - squarifyDimOffset);
            colors[3] = Lerp(color, colorB, 1 - squarifyDimOffset);
            // Each other vertex takes the midpoint of two it lies between, such as 4 from 0 and 1,
            // or the centre 6 from corners 0 and 3; later entries read earlier ones, so this order
            // must stay.
            colors[4] = Lerp(colors[0], colors[1], 0.5f);
            colors[5] = Lerp(colors[0], colors[2], 0.5f);
            colors[6] = Lerp(colors[0], colors[3], 0.5f);
            colors[7] = Lerp(colors[1], colors[3], 0.5f);
            colors[8] = Lerp(colors[2], colors[3], 0.5f);
            colors[9] = Lerp(colors[0], colors[4], 0.5f);
            colors[10] = Lerp(colors[0], colors[5], 0.5f);
            colors[11] = Lerp(colors[0], colors[6], 0.5f);
            colors[12] = Lerp(colors[4], colors[6], 0.5f);
            colors[13] = Lerp(colors[5], colors[6], 0.5f);
            colors[14] = Lerp(colors[1], colors[4], 0.5f);
            colors[15] = Lerp(colors[1], colors[6], 0.5f);
            colors[16] = Lerp(colors[1], colors[7], 0.5f);
            colors[17] = Lerp(colors[6], colors[7], 0.5f);
            colors[18] = Lerp(colors[5], colors[2], 0.5f);
            colors[19] = Lerp(colors[2], colors[6], 0.5f);
            colors[20] = Lerp(colors[6], colors[8], 0.5f);
            colors[21] = Lerp(colors[2], colors[8], 0.5f);
            colors[22] = Lerp(colors[6], colors[3], 0.5f);
            colors[23] = Lerp(colors[3], colors[7], 0.5f);
            colors[24] = Lerp(colors[8], colors[3], 0.5f);
        }

        // The array length must equal the mesh's vertex count, which is why LateUpdate rebuilds
        // the mesh before recolouring after a mode switch.
        mesh.colors = colors;
        lastColor = color;
        lastColorB = colorB;
        lastUseColorB = useColorB;
    }

    private Color Lerp(Color a, Color b, float n)
    {
        if (!hsvLerp)
        {
            return Color.Lerp(a, b, n);
        }
        float hA, hB, sA, sB, vA, vB;
        Color.RGBToHSV(a, out hA, out sA, out vA);
        Color.RGBToHSV(b, out hB, out sB, out vB);
        // Hue wraps at 1, so hues more than half a turn apart are blended the short way: hA 0.9,
        // hB 0.1 and n 0.75 make hB 1.1, the blend 1.05, and the loop below wraps it to 0.05.
        if (Mathf.Abs(hA - hB) > 0.5)
        {
            hB += hA > hB ? 1 : -1;
        }
        float hC = Mathf.Lerp(hA, hB, n);
        while (hC < 0)
        {
            hC += 1;
        }
        while (hC > 1)
        {
            hC -= 1;
        }
        return Color.HSVToRGB(hC, Mathf.Lerp(sA, sB, n), Mathf.Lerp(vA, vB, n));
    }

    void OnEnable()
    {
        if (created)
        {
            Vector3 position = transform.position;
            position.z = 0;
            meshTransform.position = position;

            bool active = gameObject.activeSelf && gameObject.activeInHierarchy;
            if (meshObject.activeSelf != active)
            {
                meshObject.SetActive(active);
            }

            if (color != lastColor || useColorB != lastUseColorB || colorB != lastColorB)
            {
                if (useColorB != lastUseColorB)
                {
                    CreateMesh();
                }
                UpdateMesh();
            }
        }
    }

    void OnDisable()
    {
        if (created && meshObject != null)
        {
            Vector3 position = transform.position;
            position.z = 0;
            meshTransform.position = position;

            bool active = false;
            if (meshObject.activeSelf != active)
            {
                meshObject.SetActive(active);
            }

            if (color != lastColor || useColorB != lastUseColorB || colorB != lastColorB)
            {
                UpdateMesh();
            }
        }
    }

    void Awake()
    {
        if (!created)
        {
            meshObject = new GameObject("BackgroundColor");
            meshTransform = meshObject.transform;

            Vector3 position = transform.position;
            position.z = 0;
            meshTransform.position = position;

            mesh = new Mesh();
            meshObject.AddComponent<MeshFilter>();
            MeshRenderer rend = meshObject.AddComponent<MeshRenderer>();

            // Relies on the MeshFilter added above, which CreateMesh reads from meshObject.
            CreateMesh();

            rend.material = material;
            rend.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            rend.receiveShadows = false;
            rend.useLightProbes = false;
            rend.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;

            // Targets start equal to the inspector colours so an early FinishTransition does not
            // jump to white.
            targetColor = color;
            targetColorB = colorB;
            created = true;
        }
    }

    void CreateMesh()
    {
        MeshFilter filter = meshObject.GetComponent<MeshFilter>();
        mesh.Clear();


        Vector3[] vertices;
        float z = 0;
        Vector2[] uv;
        // Matches the main camera's orthographic view: orthographicSize 5 on a 1080x1920 screen
        // gives half extents 2.8125 by 5.
        float halfWidth = Camera.main.orthographicSize * ((float)Screen.width / Screen.height);
        float halfHeight = Camera.main.orthographicSize;
        int[] tris;
        if (!useColorB)
        {
            vertices = new Vector3[4] { new Vector3(-halfWidth, -halfHeight, z), new Vector3(-halfWidth, halfHeight, z), new Vector3(halfWidth, -halfHeight, z), new Vector3(halfWidth, halfHeight, z) };
            tris = new int[6] { 0, 1, 2, 3, 2, 1 };

            // Crops the texture horizontally to keep its aspect: for 1080x1920 the offset is 0.5 -
            // 0.28125 = 0.21875, so u runs from 0.21875 to 0.78125.
            float uvOffset = 0.5f - (Screen.width / 2f) / Screen.height;
            uv = new Vector2[4] {
                new Vector2(uvOffset, 0), new Vector2(uvOffset, 1), new Vector2(1 - uvOffset, 0),new Vector2( 1 - uvOffset, 1)
            };
        }
        else
        {
            float quarterWidth = halfWidth * 0.5f;
            float quarterHeight = halfHeight * 0.5f;
            uv = new Vector2[25] {
                new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0),
                new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0),
                new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0),
                new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0),
                new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0)
            };

            // A five-by-five grid at x and y of minus half, minus quarter, 0, quarter and half
            // extent; the trailing comments give each vertex's index.
            vertices = new Vector3[25] {
                new Vector3(-halfWidth, -halfHeight, z), new Vector3(-halfWidth, halfHeight, z), new Vector3(halfWidth, -halfHeight, z), new Vector3(halfWidth, halfHeight, z),//0, 1, 2, 3
                new Vector3(-halfWidth, 0, z), new Vector3(0, -halfHeight, z), new Vector3(0, 0, z), new Vector3(0, halfHeight, z), new Vector3(halfWidth, 0, z),//4, 5, 6, 7, 8
                new Vector3(-halfWidth, -quarterHeight, z), new Vector3(-quarterWidth, -halfHeight, z), new Vector3(-quarterWidth, -quarterHeight, z), new Vector3(-quarterWidth, 0, z),//9, 10, 11, 12
                new Vector3(0, -quarterHeight, z),//13
                new Vector3(-halfWidth, quarterHeight, z), new Vector3(-quarterWidth, quarterHeight, z), new Vector3(-quarterWidth, halfHeight, z), new Vector3(0, quarterHeight, z),//14, 15, 16, 17
                new Vector3(quarterWidth, -halfHeight, z), new Vector3(quarterWidth, -quarterHeight, z),//18, 19
                new Vector3(quarterWidth, 0, z),//20
                new Vector3(halfWidth, -quarterHeight, z),//21
                new Vector3(quarterWidth, quarterHeight, z), new Vector3(quarterWidth, halfHeight, z), new Vector3(halfWidth, quarterHeight, z)//22, 23, 24
            };

            // Sixteen cells with two triangles each; the first four rows hold one triangle per
            // cell and the last four its partner.
            tris = new int[32 * 3] {
                0, 9, 10, 9, 4, 11, 10, 11, 5,
                11, 12, 13, 4, 14, 12, 14, 1, 15, 12, 15, 6, 15, 16, 17,
                5, 13, 18, 13, 6, 19, 18, 19, 2, 19, 20, 21,
                6, 17, 20, 17, 7, 22, 20, 22, 8, 22, 23, 24,
                11, 10, 9, 12, 11, 4, 13, 5, 11, 6, 13, 12,
                15, 12, 14, 16, 15, 1, 17, 6, 15, 7, 17, 16,
                19, 18, 13, 20, 19, 6, 21, 2, 19, 8, 21, 20,
                22, 20, 17, 23, 22, 7, 24, 8, 22, 3, 24, 23
            };
        }

        // Vertices go in before triangles, as Unity rejects indices past the current vertex count;
        // colours are sized to match before UpdateMesh fills them.
        mesh.vertices = vertices;
        mesh.triangles = tris;
        mesh.uv = uv;
        mesh.colors = new Color[vertices.Length];


        mesh.MarkDynamic();
        UpdateMesh();
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        filter.mesh = mesh;
    }

    void OnDestroy()
    {
        if (meshObject != null)
        {
            Destroy(meshObject);
        }
        if (mesh != null)
        {
            Destroy(mesh);
        }
    }

}
