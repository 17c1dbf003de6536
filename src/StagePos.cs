/*
 * Places the scene objects named "Stage"+n, for n from m_stageBegin up to but not including
 * m_stageEnd, along a road painted in the alpha of the CustomMesh texture. In distance mode, every
 * texture row between m_yMin and m_yMax is sampled for the midpoint of its first opaque run, arc
 * length is accumulated, and stages are spaced evenly by length. Otherwise, each stage's row is
 * interpolated and its midpoint is found directly. Either way, each stage's FlipMap offset is set
 * to -100 or 100, depending on which half of the texture its point falls in.
 */
using UnityEngine;
using System.Collections.Generic;

public class StagePos : MonoBehaviour {
	public int m_stageBegin;
	public int m_stageEnd;

	// split by dis
	public bool m_splitByDis = true;
	private List<Vector2> m_vecList;
	private List<float> m_disList;
	private float m_totalLen;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Needs a CustomMesh on the same object. getRoadPoints must fill the lists before
	/// getStagePosByDis reads them.
	/// </summary>
	public void position()
	{
		CustomMesh c = gameObject.GetComponent<CustomMesh>();

		if(m_splitByDis)
		{
			getRoadPoints((Texture2D)c.renderer.sharedMaterial.mainTexture, c.m_yMin, c.m_yMax);
		}

		for (int i=m_stageBegin;i<m_stageEnd;i++)
		{
			if(m_splitByDis)
			{
				getStagePosByDis(i);
			}
			else
			{
				getStagePos(c, i);
			}
		}
	}

	// y = 0 -> 1在x上的区间
	private void getRoadPoints(Texture2D tex, float min, float max)
	{
		m_vecList = new List<Vector2>();
		m_disList = new List<float>();
		m_totalLen = 0;
		// The row range is end-exclusive. With height 1024, min 0.1 and max 0.9, rows 102 to 920
		// are sampled.
		int start = (int)(min*tex.height);
		int end = (int)(max*tex.height);
		
		for (int i=start;i<end;i++)
		{
			int x0=-1;
			int x1=tex.width;
			for (int j=0;j<tex.width;j++)
			{
				if(tex.GetPixel(j,i).a > 0.5f)
				{
					x0 = j;
					break;
				}
			}
			for (int j=x0;j<tex.width;j++)
			{
				if(tex.GetPixel(j,i).a <= 0.5f)
				{
					x1 = j;
					break;
				}
			}
			
			// This is the middle of the opaque run, normalized. If the run reaches the right edge,
			// it ends at the texture's width.
			Vector2 v = new Vector2( (x0+x1)/2f / tex.width, i/(float)tex.height);

			// The first sample gets distance 0, so m_disList[i] is the step from point i-1 to
			// point i.
			float dis = 0;
			if(m_vecList.Count>=1)
			{
				Vector2 v1 = m_vecList[m_vecList.Count-1];
				dis = (v.x - v1.x)*(v.x - v1.x) + (v.y - v1.y)*(v.y - v1.y);
				dis = Mathf.Sqrt(dis);
			}
			
			m_disList.Add(dis);
			m_totalLen+=dis;
			m_vecList.Add(v);
		}
	}
	
	/// <summary>
	/// Returns the first sample whose running length reaches len. For distances [0,0.1,0.2] and len
	/// 0.15, the running totals are 0, 0.1 and 0.3, giving index 2. A len beyond the total falls
	/// back to the last point. The Vector2 converts to a Vector3 with z 0.
	/// </summary>
	private Vector3 getPosByDis(float len)
	{
		float curLen=0;
		for (int i=0;i<m_disList.Count;i++)
		{
			curLen += m_disList[i];
			if(curLen >=len)
			{
				return m_vecList[i];
			}
		}
		
		return m_vecList[m_vecList.Count-1];
	}
	
	
	
	
	// 寻找x attach y 找路线中点
	// 最左和最右边界的x
	private float getX(float y, Texture2D tex)
	{
		int j = (int)(y * tex.height);
		int x0 =-1;
		int x1=tex.width;
		for (int i=0;i<tex.width;i++)
		{
			if(tex.GetPixel(i, j).a > 0.5f)
			{
				x0=i;
				break;
			}
				
		}
		for (int i=x0;i<tex.width;i++)
		{
			
			if(tex.GetPixel(i, j).a <= 0.5f)
			{
				x1 = i;
				break;
			}
		}
		return (x0+x1) /2f /tex.width;
	}

	private void getStagePosByDis(int stage)
	{
		// For begin 10, end 20 and stage 15, delt is 0.5. The end stage is excluded, so the last
		// stage sits at 0.9 of the road length.
		float delt =(stage-m_stageBegin) /(float) (m_stageEnd - m_stageBegin);

		Vector3 posCenter = getPosByDis(delt*m_totalLen);
		posCenter.z=0;

		GameObject go = GameObject.Find("Stage"+stage);

		// (0.5 -> 0.5)
		posCenter = transform.TransformPoint(posCenter + new Vector3(-0.5f, 0, 0));
		
		if(go!=null)
		{
			FlipMap fm = go.GetComponent<FlipMap>();
			fm.m_moveOffset = new Vector3(
				getPosByDis(delt*m_totalLen).x<=0.5f?-100:100
				,0,0);

			// After converting to the parent's space, y is forced to 2.64 and z is lowered by 6.
			posCenter = go.transform.parent.InverseTransformPoint(posCenter);
			posCenter.y=2.64f;
			posCenter.z-=6.0f;
			go.transform.localPosition = posCenter;
		}
	}
	
	private void getStagePos(CustomMesh m,int stage)
	{
		float delt =(stage-m_stageBegin) /(float) (m_stageEnd - m_stageBegin);
		
		// The texture row follows m_yMin..m_yMax, but the placed y uses delt itself, shifted by
		// -0.5.
		float y = Mathf.Lerp(m.m_yMin, m.m_yMax, delt);
		float x = getX(y, (Texture2D)m.renderer.sharedMaterial.mainTexture);
		Vector3 posCenter = new Vector3(x,
		                                delt,
		                                0);
		
		// (0.5 -> 0.5)
		posCenter = transform.TransformPoint(posCenter + new Vector3(-0.5f, -0.5f, 0));
		
		GameObject go = GameObject.Find("Stage"+stage);

		Debug.Log(x);
		
		if(go!=null)
		{
			FlipMap fm = go.GetComponent<FlipMap>();
			fm.m_moveOffset = new Vector3(
				x<=0.5f?-100:100
				,0,0);

			posCenter = go.transform.parent.InverseTransformPoint(posCenter);
			posCenter.y=2.64f;
			go.transform.localPosition = posCenter;
		}
	}
}
