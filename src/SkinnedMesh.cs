/*
 * Deforms a copy of a skinned mesh on the CPU and writes the result, with smoothed normals, into
 * the mesh of a separate Output renderer. Init copies the source mesh and caches its vertices,
 * triangles and bone weights. Each Update then calls Freeze, which re-skins only when the bones
 * have moved, taking just two diagonal terms and one translation term from each bone matrix.
 * Normals are rebuilt either at once by InstantBakeNormals or over several frames by the
 * BakeNormals coroutine, and Update eases the shown normals toward the newest result. ViewerLoader
 * sets Szew and then calls Init, Freeze and CalcPerfectBounds in that order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkinnedMesh : MonoBehaviour {

	private Mesh mesh;
    private SkinnedMeshRenderer skin;
	private int vertexCount;	
    private Vector3[] vertices;
    private Vector3[] normals;
    /// <summary>
    /// Holds the result of the latest bake. Update blends normals toward it, and InstantBakeNormals
    /// keeps it equal to normals.
    /// </summary>
    private Vector3[] normals_target;
	private Vector3[] normals_calculations;
	/// <summary>
	/// Per vertex, 1 divided by the number of triangle corners that use it, filled by
	/// PrecalcNormals.
	/// </summary>
	private float [] dzielniki;
	private BoneWeight[] bone_weights;
	private Vector3[] vertices_in;
	/// <summary>
	/// Per bone, three chosen entries of the skinning matrix rather than a matrix, filled by
	/// Freeze. boneMatrices_prev keeps the previous call's values for change detection.
	/// </summary>
	private Vector3[] boneMatrices;
	private Vector3[] boneMatrices_prev;
    public int[] Szew;						// wszystkie wierzchołki łączone na szwie.
    /// <summary>
    /// Bone weights of each vertex packed so that Vector4.Scale weights four bone values in one
    /// call.
    /// </summary>
    private Vector4[] ww;
    private int[] triangles;

    public Renderer Output;
    private MeshFilter output_mesh;

    [HideInInspector]
    public Bounds bounds=new Bounds(Vector3.zero, Vector3.zero);
    /// <summary>
    /// Scratch list of the vertex indices in the seam group being averaged; both bake paths clear
    /// it before use.
    /// </summary>
    List<int> indeksy=new List<int>();


    public static SkinnedMesh instance;

    /// <summary>
    /// A second instance only logs, and the newest one still replaces instance, so callers reach
    /// the component that woke last.
    /// </summary>
    void Awake()
    {
        if (instance != null)
            Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
        instance = this;
    }
    public bool freezed;
    private int normal_adjust_timer;
    private bool bake_pending;
    private bool first_time;

	/// <summary>
	/// Init reads skin and output_mesh, so it has to run after Start; Init also resets the
	/// normal_adjust_timer set here to 0.
	/// </summary>
	void Start () 
	{
		skin=(SkinnedMeshRenderer)GetComponent(typeof(SkinnedMeshRenderer));
        output_mesh = (MeshFilter)Output.GetComponent(typeof(MeshFilter));
		normal_adjust_timer = 10;
	}

    private bool initialized = false;

    /// <summary>
    /// Can be called again to switch to a new source mesh. The running bake loop is stopped first
    /// so two loops never share the scratch arrays, and the previous output copy is destroyed
    /// before a fresh one replaces it.
    /// </summary>
    public void Init()
    {
        StopCoroutine("BakeNormals");

		if(output_mesh.mesh)
	        Destroy(output_mesh.mesh);

        // The output gets its own copy, so writing skinned vertices and normals into it leaves the
        // shared source mesh unchanged.
        output_mesh.mesh = (Mesh)Instantiate(skin.sharedMesh);
        output_mesh.mesh.MarkDynamic();

		

        mesh = skin.sharedMesh;
        vertexCount = mesh.vertexCount;
        vertices = new Vector3[vertexCount];
        normals = new Vector3[vertexCount];

        normals_target = new Vector3[vertexCount];
        normals_calculations = new Vector3[vertexCount]; 
		dzielniki = new float[vertexCount]; 
        bone_weights = mesh.boneWeights;
		vertices_in = mesh.vertices;
		triangles=mesh.triangles;
		
		boneMatrices = new Vector3[skin.bones.Length ];
		boneMatrices_prev = new Vector3[skin.bones.Length ];

		ww = new Vector4[vertices_in.Length];
		for (int v = 0; v < vertices_in.Length; v++)
		{			
			ww[v] = new Vector4(bone_weights[v].weight0, 
								bone_weights[v].weight1,
								bone_weights[v].weight2,
								bone_weights[v].weight3);		
		}
		
		// Seeding the previous values with (-1,-1,-1) makes the first Freeze after Init see a
		// change, unless every bone vector happens to equal that value, so the mesh is skinned and
		// first_time's instant bake runs.
		for (int b = 0; b < boneMatrices.Length; b++)
		{
			Vector3 v = Vector3.zero;
			Matrix4x4 m = skin.bones[b].localToWorldMatrix * mesh.bindposes[b];
			v.x = m[0];
			v.y = m[10];
			v.z = m[13];
			boneMatrices_prev[b] = -Vector3.one ;
		}

        // The divisors depend only on triangle topology, so they are computed once per Init.
        PrecalcNormals();

		first_time=true;

        StartCoroutine("BakeNormals");
		// No blend runs and the bake coroutine idles until Freeze reports a change.
		normal_adjust_timer = 0;
		bake_pending = false;
		
		initialized = true;
    }
    
	void Update () 
    {
		if(!initialized)
			return;
		
        Freeze();

		if(normal_adjust_timer>0)
       {
        	// Moves each normal an equal share of what is left toward its target per frame, so over
        	// 10 frames the shading eases instead of jumping and ends on the target.
        	for(int i=0;i!=normals.Length;i++)
            	normals[i] = Vector3.Lerp(normals[i],normals_target[i],1f/normal_adjust_timer);

            output_mesh.mesh.normals = normals;
			normal_adjust_timer--;
       }
	}
	 
	/// <summary>
	/// Counts how many triangle corners reference each vertex and stores the reciprocal. For
	/// example, a vertex in 6 triangles gets 1/6, which turns its summed unit face normals into
	/// their mean.
	/// </summary>
	void PrecalcNormals()
	{
		if (vertices_in == null) return; 
		for(int rr=0;rr!=vertices_in.Length;rr++) dzielniki[rr]=0;
		for(int aa=0;aa!=triangles.Length;aa++) dzielniki[triangles[aa]]++;
		for(int oo=0;oo!=vertices_in.Length;oo++) dzielniki[oo]=1/dzielniki[oo];
	}
	
    /// <summary>
    /// Needs the arrays Init allocates. Per bone it keeps only m[0] and m[10], the diagonal X and Z
    /// entries, and m[13], the Y translation, since Unity indexes Matrix4x4 column by column. It
    /// then sums how far these moved since the last call; if the total is 0.001 or less, nothing is
    /// rewritten.
    /// </summary>
    [ContextMenu("Freeze")]
    public void Freeze()
    {
		float sum=0;
        for (int b = 0; b < boneMatrices.Length; b++)
        {
            Vector3 v = Vector3.zero;
            Matrix4x4 m = skin.bones[b].localToWorldMatrix * mesh.bindposes[b];
            v.x = m[0];
            v.y = m[10];
            v.z = m[13];
            boneMatrices[b] = v; 
			sum+=Vector3.Distance(boneMatrices[b], boneMatrices_prev[b]);
			boneMatrices_prev[b] = v;
        }  
		if(sum>0.001f)
        {
        	Vector3 vert;
			Vector4 whe;
	        Vector4 vector = Vector4.zero;

	        // Each vertex is rebuilt from its bind-pose position: X is scaled by the
	        // weight-blended m[0], Z by the blended m[10], and the blended m[13] is added to Y.
	        // For example, two bones weighted 0.5 and 0.5 with m[0] of 1 and 2 scale X by 1.5.
	        for (int i = 0; i < vertices_in.Length; i++)
			{
				whe=ww[i];
				vert=vertices_in[i];
				int ind0=bone_weights[i].boneIndex0;
				int ind1=bone_weights[i].boneIndex1;
				int ind2=bone_weights[i].boneIndex2;
				int ind3=bone_weights[i].boneIndex3;
				//X
				vector.Set( 
					boneMatrices[ind0].x,
					boneMatrices[ind1].x,
					boneMatrices[ind2].x,
					boneMatrices[ind3].x );
				vector.Scale(whe);
				vert.x *= vector[0]+vector[1]+vector[2]+vector[3];
				
				//Y
				vector.Set( 
					boneMatrices[ind0].y,
					boneMatrices[ind1].y,
					boneMatrices[ind2].y,
					boneMatrices[ind3].y );
				vector.Scale(whe);
				vert.z *= vector[0]+vector[1]+vector[2]+vector[3];
				
				//Z
				vector.Set( 
					boneMatrices[ind0].z,
					boneMatrices[ind1].z,
					boneMatrices[ind2].z, 
					boneMatrices[ind3].z );
				vector.Scale(whe);
				vert.y += vector[0]+vector[1]+vector[2]+vector[3];

				vertices[i]=vert;
			}

			output_mesh.mesh.vertices =vertices;        	
			
			
			// The first change after Init gets its normals at once. Later changes are queued for
			// the BakeNormals coroutine, which spreads the work over frames.
			if(first_time)
			{
				first_time=false;
				InstantBakeNormals();
			}
			else
			{
				bake_pending=true;
			}
        }

    }

	/// <summary>
	/// Grows bounds by every vertex last written by Freeze. bounds starts as a zero-size box at the
	/// origin and is never reset, so the origin stays inside and repeated calls only enlarge it.
	/// </summary>
	public void CalcPerfectBounds()
	{
        InstantBakeNormals();
		for(int q=0;q!=vertices.Length;q++)
		        bounds.Encapsulate(vertices[q]);
	}


    /// <summary>
    /// Runs for the life of the component and checks bake_pending once per frame. A bake clears the
    /// sums, waits a frame, then adds face normals in chunks of 150 triangles with a frame between
    /// chunks; for example, 400 triangles take chunks of 150, 150 and 100. Each chunk reads the
    /// vertices as they are at that frame.
    /// </summary>
    IEnumerator  BakeNormals()
    {
		
		int index=0;
        while(true)
		{
	    	if(bake_pending)
	        {
				// Cleared before the work starts, so a change Freeze reports during this pass
				// triggers another full pass.
				bake_pending=false;
				int len=triangles.Length/3;
				
				index=0;
				{int i=0;		        
				while(i!=normals_calculations.Length) 
				{
	        		normals_calculations[i]=Vector3.zero;
	        		i++;
				}}

				yield return null;
				int len_full=len;
	    		while(index<len*3)
		    	{
					int step=150; if(len_full<150) step=len_full; len_full-=step;
					
					int i=0;

					while(i!=step)
		        	{
						int a = triangles[index++];
						int b = triangles[index++];
						int c = triangles[index++];

						Vector3 va = vertices[a];
						Vector3 vb = vertices[b];
						Vector3 vc = vertices[c];
						// Unit normal of the face, taken from its winding. Because it is
						// normalized, every face counts the same however large it is.
						Vector3 normal = Vector3.Cross(vc-vb,va-vb).normalized;
				
						normals_calculations[a] += normal;
						normals_calculations[b] += normal;
						normals_calculations[c] += normal;
				
			            i++;
		        	}

					yield return null;
		        }

				// Średnia ważona
				{
					int i=0;
					while (i!=normals_target.Length) 
					{
				  		// The mean is not renormalized, so where faces around a vertex point
				  		// different ways its normal is shorter than one.
				  		normals_calculations[i]=normals_calculations[i]*dzielniki[i]; 
						i++;
					}
				}

	            // Szew lists groups of vertex indices, each ended by -1, and every vertex of a
	            // group gets the group's mean normal. For example, {3, 17, -1} gives vertices 3
	            // and 17 the mean of their two normals. Indices after the last -1 are not
	            // averaged.
	            if(Szew!=null)
	            {
	            	
					int i=0;
					Vector3 average=Vector3.zero;
					indeksy.Clear();
					while(i<Szew.Length)
					{
						if(Szew[i]!=(-1))
						{
							average+=normals_calculations[Szew[i]];
							indeksy.Add(Szew[i]);
						}
						else
						{
							if(indeksy.Count>0)
							{
								int count=indeksy.Count;
								average/=count;
									
								int j=0;
								while(j!=indeksy.Count) 
								{ 
									normals_calculations[indeksy[j]]=average;
									j++;
								}

							}

							indeksy.Clear();
							average=Vector3.zero;

						}
					
						i++;
					}
					
	            }

				{
					// Only now is the finished result copied into normals_target, so Update never
					// blends toward a half-built sum.
					int i=0;
					while (i!=normals_target.Length) 
					{
				  		normals_target[i]=normals_calculations[i]; 
						i++;
					}			
				}
				// The blend starts once the new target is in place.
				normal_adjust_timer=10;
				yield return null; 
			}

			yield return null;
		}

    }

    /// <summary>
    /// Does the same computation as one BakeNormals pass, in a single call, writing straight into
    /// normals and the output mesh. normals_target is set equal to normals, so a blend still
    /// counting down leaves them unchanged.
    /// </summary>
    [ContextMenu("Recalc Normals")]
    public void InstantBakeNormals()
    {
		// Generowanie średnich normalnych.
		Vector3 va,vb,vc,normal;		
		int index=0;
		int a,b,c;
	  	int len=triangles.Length/3;	
	
		index=0;
		for(int ii=0;ii!=normals_calculations.Length;ii++) normals[ii]=Vector3.zero;
	
		for(int i=len;i!=0;i--)
	   	{
			a = triangles[index++];
			b = triangles[index++];
			c = triangles[index++];

			va = vertices[a];
			vb = vertices[b];
			vc = vertices[c];
			normal = Vector3.Cross(vc-vb,va-vb).normalized;
			
			normals[a] += normal;
			normals[b] += normal;
			normals[c] += normal;

		}
	
		// Średnia ważona
		for(int i=0;i!=dzielniki.Length;i++)
	  		normals[i]=normals[i]*dzielniki[i];
	
        if(Szew!=null)
        {
        	
			int i=0;
			Vector3 average=Vector3.zero;
			indeksy.Clear();
			while(i<Szew.Length)
			{
				if(Szew[i]!=-1)
				{
					average+=normals[Szew[i]];
					indeksy.Add(Szew[i]);
				}
				else
				{
					if(indeksy.Count>0)
					{
						int count=indeksy.Count;
						average/=count;
							
						for(int j=0;j!=indeksy.Count;j++)	

							normals[indeksy[j]]=average;
					}
					indeksy.Clear();
					average=Vector3.zero;
				}
				i++;
			}
			
        }

		for(int i=0;i!=normals.Length;i++)
	  		normals_target[i]=normals[i]; 
	
		output_mesh.mesh.normals =normals;
    }
    
}
