/*
 * Builds a one-unit-tall strip mesh of m_cells rows and then folds those rows on demand. Each row
 * is split at x = 0 into a left and a right quad, and the mesh carries a colour gradient and one
 * or two UV sets. Awake creates the Mesh, fills it through updateUV and gives it to the
 * MeshFilter, and outside play mode Update rebuilds it every frame. changeAngle moves each row's
 * outer vertices inward and back in z and darkens them by scaling the base colours kept in
 * m_colors. changeUV rewrites only the UV sets of the mesh already built.
 */
using UnityEngine;

/// <summary>
/// 带弯曲效果的渐变色梯形mesh
/// </summary>
[ExecuteInEditMode]
public class CustomMesh : MonoBehaviour {
    /// <summary>
    /// 被分割的段数
    /// </summary>
    public int m_cells = 20;
    /// <summary>
    /// 梯形上顶点的uv.y值
    /// </summary>
    public float m_yMin;
    /// <summary>
    /// 梯形上底点的uv.y值
    /// </summary>
    public float m_yMax = 1;
    /// <summary>
    /// uv.x最大值
    /// </summary>
    public float m_uvWidth = 1;
    /// <summary>
    /// mesh.y的0值位置，0.5为中间，0为最下，1为最上
    /// </summary>
    public float m_yPivot = 0.5f;
    /// <summary>
    /// 是否构建第二套UV
    /// </summary>
    public bool m_hasSecondUV;
    /// <summary>
    /// 渐变色，上顶点颜色
    /// </summary>
    public Color m_topColor;
    /// <summary>
    /// 渐变色，下底点颜色
    /// </summary>
    public Color m_bottomColor;
    [Range(0, 1)]
    /// <summary>
    /// 当前弯曲度
    /// </summary>
    public float m_currentFactor = 1f;

    /// <summary>
    /// 渐变色颜色
    /// </summary>
    private Color[] m_colors;
    /// <summary>
    /// meshFilter
    /// </summary>
    private MeshFilter m_filter;

    /// <summary>
    /// mesh
    /// </summary>
    private Mesh m_mesh;

    /// <summary>
    /// 上一次弯曲度
    /// </summary>
    private float m_lastFactor = 0;
	void Awake () {
        m_filter = GetComponent<MeshFilter>();
        // The mesh must exist before updateUV runs, because updateUV writes straight into m_mesh.
        m_mesh = new Mesh();
        updateUV();
        m_filter.sharedMesh = m_mesh;
	}

    /// <summary>
    /// 改变弯曲度
    /// </summary>
    /// <param name="f"></param>
    public void changeAngle(float f)
    {
        // Values above 2 become 2, so further increases equal m_lastFactor and skip the work. Any
        // f at or below 0 folds every row fully.
        if(f > 2)
        {
            f = 2;
        }

        if (m_lastFactor != f)
        {
            Vector3[] ps = m_mesh.vertices;
            Color[] cs = m_mesh.colors;
            for (int i = 0; i < m_cells; ++i)
            {
                // Each row lags the one before it by 0.1. With f = 1.5, row 0 gives 1.5, clamped
                // to 1 (flat), row 10 gives 0.5, and row 15 and above give 0 (fully folded).
                float cellFactor = f - i * 0.1f;
                cellFactor = Mathf.Clamp(cellFactor, 0, 1);
                // Outer vertices slide from x = ±0.5 toward 0 and from z = 0 back to 0.5 as
                // cellFactor falls, so at 0.5 they sit at x = ±0.25, z = 0.25. Only vertices 0, 3,
                // 4 and 7 move, so both halves hinge on the fixed centre line.
                float halfWidth = 0.5f * cellFactor;
                float depth = 0.5f * (1 - cellFactor);
                int index = i * 8;
                ps[index] = new Vector3(-halfWidth, ps[index].y, depth);
                ps[index + 3] = new Vector3(halfWidth, ps[index + 3].y, depth);
                ps[index + 4] = new Vector3(-halfWidth, ps[index + 4].y, depth);
                ps[index + 7] = new Vector3(halfWidth, ps[index + 7].y, depth);

                // The left half (0, 1, 4, 5) dims only to half brightness, while the right half
                // (2, 3, 6, 7) scales by cellFactor down to black, alpha included. Both start from
                // the unmodified m_colors, so repeated calls do not compound.
                float colorFactor = cellFactor / 2 + 0.5f;
                cs[index] = m_colors[index] * colorFactor;
                cs[index + 1] = m_colors[index+1] * colorFactor;
                cs[index + 4] = m_colors[index + 4] * colorFactor;
                cs[index + 5] = m_colors[index + 5] * colorFactor;

                cs[index + 2] = m_colors[index + 2] * cellFactor;
                cs[index + 3] = m_colors[index + 3] * cellFactor;
                cs[index + 6] = m_colors[index + 6] * cellFactor;
                cs[index + 7] = m_colors[index + 7] * cellFactor;
            }
            m_mesh.vertices = ps;
            m_mesh.colors = cs;
            m_lastFactor = f;
        }
    }

    /// <summary>
    /// 改变UV
    /// </summary>
    public void changeUV()
    {
        // Edits the existing uv array in place, so m_cells must match the value used by the last
        // updateUV (8 entries per row). With m_yMin 0, m_yMax 1 and 20 cells, each row spans 0.05
        // in v.
        float yInterval = (m_yMax - m_yMin) / m_cells;
        float yCurrent = m_yMin;
        Vector2[] uvs = m_mesh.uv;
        for (int i = 0, index = 0; i < m_cells; ++i)
        {
            uvs[index++] = new Vector2(0, yCurrent);
            uvs[index++] = new Vector2(m_uvWidth / 2, yCurrent);
            uvs[index++] = new Vector2(m_uvWidth / 2, yCurrent);
            uvs[index++] = new Vector2(m_uvWidth, yCurrent);
            yCurrent += yInterval;

            uvs[index++] = new Vector2(0, yCurrent);
            uvs[index++] = new Vector2(m_uvWidth / 2, yCurrent);
            uvs[index++] = new Vector2(m_uvWidth / 2, yCurrent);
            uvs[index++] = new Vector2(m_uvWidth, yCurrent);
        }
        m_mesh.uv = uvs;

        // The second set always spans 0 to 1 in u and in v and ignores m_yMin, m_yMax and
        // m_uvWidth.
        if (m_hasSecondUV)
        {
            yCurrent = 0;
            yInterval = 1f / m_cells;
            uvs = m_mesh.uv2;
            for (int i = 0, index = 0; i < m_cells; ++i)
            {
                uvs[index++] = new Vector2(0, yCurrent);
                uvs[index++] = new Vector2(0.5f, yCurrent);
                uvs[index++] = new Vector2(0.5f, yCurrent);
                uvs[index++] = new Vector2(1f, yCurrent);
                yCurrent += yInterval;

                uvs[index++] = new Vector2(0, yCurrent);
                uvs[index++] = new Vector2(0.5f, yCurrent);
                uvs[index++] = new Vector2(0.5f, yCurrent);
                uvs[index++] = new Vector2(1f, yCurrent);
            }
            m_mesh.uv1 = uvs;
        }
    }

    private void updateUV()
    {
        // Each row has eight vertices: the centre point appears twice on each edge, so the two
        // halves own separate vertices that changeAngle can colour apart.
        Vector3[] vertex = new Vector3[m_cells * 8];
        Vector2[] uvs = new Vector2[vertex.Length];
        m_colors = new Color[vertex.Length];
        Vector3[] normals = new Vector3[vertex.Length];

        float vIntervals = 1f / m_cells;
        float yInterval = (m_yMax - m_yMin) / m_cells;
        // Vertex y starts at -m_yPivot and steps by 1 / m_cells. A pivot of 0.5 spans -0.5 to 0.5,
        // and a pivot of 0 spans 0 to 1.
        float yCurrent = -m_yPivot;
        float yUV = m_yMin;
        for (int i = 0, index = 0; i < m_cells; ++i, ++index)
        {
            // Row i's lower edge takes the colour at i / m_cells from m_topColor toward
            // m_bottomColor, and its upper edge the colour at (i + 1) / m_cells, so the lowest
            // edge is m_topColor.
            Color color00 = Color.Lerp(m_topColor, m_bottomColor, i * 1f/ m_cells);
            vertex[index] = new Vector3(-0.5f, yCurrent, 0);
            uvs[index] = new Vector2(0, yUV);
            m_colors[index] = color00;
            normals[index] = new Vector3(0, 0, -1);
            ++index;
            vertex[index] = new Vector3(0, yCurrent, 0);
            uvs[index] = new Vector2(m_uvWidth / 2, yUV);
            m_colors[index] = color00;
            normals[index] = new Vector3(0, 0, -1);
            ++index;
            vertex[index] = new Vector3(0, yCurrent, 0);
            uvs[index] = new Vector2(m_uvWidth / 2, yUV);
            m_colors[index] = color00;
            normals[index] = new Vector3(0, 0, -1);
            ++index;
            vertex[index] = new Vector3(0.5f, yCurrent, 0);
            uvs[index] = new Vector2(m_uvWidth, yUV);
            m_colors[index] = color00;
            normals[index] = new Vector3(0, 0, -1);
            yCurrent += vIntervals;
            yUV += yInterval;
            color00 = Color.Lerp(m_topColor, m_bottomColor, (i + 1) * 1f / m_cells);
            ++index;
            vertex[index] = new Vector3(-0.5f, yCurrent, 0);
            uvs[index] = new Vector2(0, yUV);
            m_colors[index] = color00;
            normals[index] = new Vector3(0, 0, -1);
            ++index;
            vertex[index] = new Vector3(0, yCurrent, 0);
            uvs[index] = new Vector2(m_uvWidth / 2, yUV);
            m_colors[index] = color00;
            normals[index] = new Vector3(0, 0, -1);
            ++index;
            vertex[index] = new Vector3(0, yCurrent, 0);
            uvs[index] = new Vector2(m_uvWidth / 2, yUV);
            m_colors[index] = color00;
            normals[index] = new Vector3(0, 0, -1);
            ++index;
            vertex[index] = new Vector3(0.5f, yCurrent, 0);
            uvs[index] = new Vector2(m_uvWidth, yUV);
            m_colors[index] = color00;
            normals[index] = new Vector3(0, 0, -1);
        }

        // Twelve indices per row, with rows written from the last one down to row 0. The left quad
        // is 0, 4, 1 and 4, 5, 1, clockwise as seen from negative z to match the (0,0,-1) normals;
        // the loop below copies it shifted by 2 onto the right quad.
        int[] triangles = new int[m_cells * 4 * 3];
        for (int i = m_cells - 1, index = 0, j = m_cells; i >= 0; --i)
        {
            int baseIndex = i * 8;
            triangles[index++] = baseIndex;
            triangles[index++] = baseIndex + 4;
            triangles[index++] = baseIndex + 1;
            triangles[index++] = baseIndex + 4;
            triangles[index++] = baseIndex + 5;
            triangles[index++] = baseIndex + 1;
            for (int k = 0; k < 6; ++k)
            {
                triangles[index + k] = triangles[index + k - 6] + 2;
            }
            index += 6;
        }

        m_mesh.vertices = vertex;
        m_mesh.uv = uvs;
        m_mesh.colors = m_colors;
        m_mesh.normals = normals;
        m_mesh.triangles = triangles;
        // The uvs array, already assigned to uv, is refilled with the second set: v runs from 0 to
        // 1 in steps of 1 / m_cells, and u takes 0, 0.5, 0.5 and 1.
        if (m_hasSecondUV)
        {
            yCurrent = 0;
            yInterval = 1f / m_cells;
            for (int i = 0, index = 0; i < m_cells; ++i, ++index)
            {
                uvs[index++] = new Vector2(0, yCurrent);
                uvs[index++] = new Vector2(0.5f, yCurrent);
                uvs[index++] = new Vector2(0.5f, yCurrent);
                uvs[index++] = new Vector2(1f, yCurrent);
                yCurrent += yInterval;

                uvs[index++] = new Vector2(0, yCurrent);
                uvs[index++] = new Vector2(0.5f, yCurrent);
                uvs[index++] = new Vector2(0.5f, yCurrent);
                uvs[index] = new Vector2(1f, yCurrent);
            }
        }
        // Runs either way, so with m_hasSecondUV false, uv1 gets the first set's values.
        m_mesh.uv1 = uvs;
	}

    void Start()
    {
    
    }

    void Update()
    {
        // Outside play mode the mesh is rebuilt every frame, so inspector edits show at once.
        if (!Application.isPlaying)
        {
            updateUV();
        }
    }
}
