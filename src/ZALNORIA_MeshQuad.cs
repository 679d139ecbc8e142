/*
 * Builds a four-vertex quad mesh on start, or on demand from the context menu, and assigns it to
 * the MeshFilter. _Axis picks the two in-plane directions, and _Anchor shifts the quad so the
 * chosen corner or edge sits at the local origin. _UVs maps a texture rectangle onto the corners,
 * and optional vertex colours give every vertex _VertexColor.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class ZALNORIA_MeshQuad : MonoBehaviour
{
        public ZALNORIA_Enums.EWorldAxes _Axis        = ZALNORIA_Enums.EWorldAxes.X_PLUS;
        public ZALNORIA_Enums.EMeshAnchor _Anchor     = ZALNORIA_Enums.EMeshAnchor.CENTER;
        public Vector2  _QuadSize;
        public Rect     _UVs;
        public bool     _AssignVertexColors;
        public Color    _VertexColor = Color.white;
		
		
        /// <summary>
        /// Unit directions in local space along which the quad's width and height run, set from
        /// _Axis.
        /// </summary>
        Vector3 m_vHorizontal;
        Vector3 m_vVertical;
        Vector2 m_vAnchorOffset;
        Mesh m_Mesh;
	
	void Start()
	{
                GenerateQuad();
	} // Start()
        
        [ContextMenu("Generate Quad")]
        public void GenerateQuad()
        {
                switch( _Axis )
                {
                        case ZALNORIA_Enums.EWorldAxes.X_PLUS:
				m_vHorizontal = Vector3.forward;
				m_vVertical = Vector3.up;
				break;
                        case ZALNORIA_Enums.EWorldAxes.X_MINUS:
				m_vHorizontal = Vector3.back;
				m_vVertical = Vector3.up;
				break;
                        case ZALNORIA_Enums.EWorldAxes.Y_PLUS:
				m_vHorizontal = Vector3.right;
				m_vVertical = Vector3.forward;
				break;
                        case ZALNORIA_Enums.EWorldAxes.Y_MINUS:
				m_vHorizontal = Vector3.right;
				m_vVertical = Vector3.back;
				break;
                        case ZALNORIA_Enums.EWorldAxes.Z_PLUS:
				m_vHorizontal = Vector3.left;
				m_vVertical = Vector3.up;
				break;
                        case ZALNORIA_Enums.EWorldAxes.Z_MINUS:
				m_vHorizontal = Vector3.right;
				m_vVertical = Vector3.up;
				break;
				
			// Any other _Axis value returns before building, leaving the current mesh in place.
			default:
				return;
                } // switch
		
		m_vAnchorOffset = Vector2.zero;
		
		// The offsets move the chosen edge to the origin. With _QuadSize (2, 1) and BOTTOM_LEFT,
		// the offset is (1, 0.5), so the corners span 0 to 2 across and 0 to 1 up.
		if( _Anchor == ZALNORIA_Enums.EMeshAnchor.BOTTOM_LEFT ||
		    _Anchor == ZALNORIA_Enums.EMeshAnchor.BOTTOM_MIDDLE ||
		    _Anchor == ZALNORIA_Enums.EMeshAnchor.BOTTOM_RIGHT  )
		    {
			    m_vAnchorOffset.y =  _QuadSize.y / 2f;
		    } // if
		    
		if( _Anchor == ZALNORIA_Enums.EMeshAnchor.TOP_LEFT ||
		    _Anchor == ZALNORIA_Enums.EMeshAnchor.TOP_MIDDLE ||
		    _Anchor == ZALNORIA_Enums.EMeshAnchor.TOP_RIGHT  )
		    {
			    m_vAnchorOffset.y =  -_QuadSize.y / 2f;
		    } // if
        	
		if( _Anchor == ZALNORIA_Enums.EMeshAnchor.TOP_LEFT ||
		    _Anchor == ZALNORIA_Enums.EMeshAnchor.MIDDLE_LEFT ||
		    _Anchor == ZALNORIA_Enums.EMeshAnchor.BOTTOM_LEFT  )
		    {
			    m_vAnchorOffset.x =  _QuadSize.x / 2f;
		    } // if
		    
		if( _Anchor == ZALNORIA_Enums.EMeshAnchor.TOP_RIGHT ||
		    _Anchor == ZALNORIA_Enums.EMeshAnchor.MIDDLE_RIGHT ||
		    _Anchor == ZALNORIA_Enums.EMeshAnchor.BOTTOM_RIGHT  )
		    {
			    m_vAnchorOffset.x =  -_QuadSize.x / 2f;
		    } // if
		
		
                Vector3[] vertices = new Vector3[4];
                Vector2[] uv = new Vector2[4];
		
                // Corners go top-left, top-right, bottom-left, bottom-right along the two
                // directions; the UVs and triangles below rely on that order.
                vertices[0] = m_vHorizontal * ( -_QuadSize.x/2f + m_vAnchorOffset.x) +
                              m_vVertical * (  _QuadSize.y/2f + m_vAnchorOffset.y);
                vertices[1] = m_vHorizontal * (  _QuadSize.x/2f + m_vAnchorOffset.x) +
                              m_vVertical * (  _QuadSize.y/2f + m_vAnchorOffset.y);
                vertices[2] = m_vHorizontal * ( -_QuadSize.x/2f + m_vAnchorOffset.x) +
                              m_vVertical * ( -_QuadSize.y/2f + m_vAnchorOffset.y);
                vertices[3] = m_vHorizontal * (  _QuadSize.x/2f + m_vAnchorOffset.x) +
                              m_vVertical * ( -_QuadSize.y/2f + m_vAnchorOffset.y);
		
                // Each corner takes the matching corner of _UVs, with the top edge at y plus
                // height.
                uv[0] = new Vector2(_UVs.x,                _UVs.y+_UVs.height);
                uv[1] = new Vector2(_UVs.x+_UVs.width,     _UVs.y+_UVs.height);
                uv[2] = new Vector2(_UVs.x,                _UVs.y);
                uv[3] = new Vector2(_UVs.x+_UVs.width,     _UVs.y);
		
		// Both triangles share the diagonal from vertex 1 to vertex 2 and keep the same winding,
		// so they face the same way.
		int[] triangles = {
			0, 1, 2,
			1, 3, 2
		};
		
		// Each call builds a fresh mesh, so regenerating from the context menu replaces the
		// previous one on the filter.
		m_Mesh          = new Mesh();
		m_Mesh.vertices = vertices;
		if( _AssignVertexColors )
		{
			Color[]   clrs = new Color[vertices.Length];
			for( int i = 0 ; i < clrs.Length ; i++ )
				clrs[i] = _VertexColor;
			
			m_Mesh.colors = clrs;
		} // if
		
		m_Mesh.uv       = uv;
		m_Mesh.triangles = triangles;
		// Normals come from the triangle winding, and the bounds must match the new vertices for
		// culling.
		m_Mesh.RecalculateNormals();
		m_Mesh.RecalculateBounds();
		
		m_Mesh.name     = "ZALNORIA_QuadMesh";
		
		// Finally, assign mesh to mesh filter
                GetComponent<MeshFilter>().mesh  = m_Mesh;
		
        } // GenerateQuad()
	
	
	
} // ZALNORIA_MeshQuad.cs
