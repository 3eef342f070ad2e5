/*
 * One selectable model for a face part: its sprite, price, color variants and sparkle generators.
 * Each Colors entry holds a color, an HSV triple and a 3x3 matrix built from them, and Awake
 * precomputes these matrices. The underscore preview methods build the same matrix on the fly and
 * pass it to TextureUtility.Copy to tint a scene object named "-Preview-". A syncItem can share
 * its color list with this item.
 */
using UnityEngine;

public class SourceItem : MonoBehaviour
{
	public Transform myTransform;
    public UVASingle mySprite;
	
    /// <summary>
    /// A price of 0 means free. RandomAppearance treats a model as available when it is free or
    /// purchased.
    /// </summary>
    public int price;

	public QuadMesh myMesh;
	public QuadMesh iconMesh;

	public Colors[] colors;

	/// <summary>
	/// Entries may be null, and the three sparkle methods skip them.
	/// </summary>
	public SparkleGenerator[] sparkleGenerators;

	/// <summary>
	/// temp, ht, st and vt hold the color and HSV values that _previewTemp previews.
	/// </summary>
	[HideInInspector]
	public Color temp;
	[HideInInspector]
	public Color display;
	[HideInInspector]
	public float ht;
	[HideInInspector]
	public float st;
	[HideInInspector]
	public float vt;
	[HideInInspector]
	public int tprice;
	[HideInInspector]
	public bool editMode;
	[HideInInspector]
	public int editIndex;

	/// <summary>
	/// Partner item whose color list this item can push to or pull from.
	/// </summary>
	public SourceItem syncItem;

	[ContextMenu("get colors")]
	void getcolors()
	{
		for (int n = 0; n < colors.Length; n++)
        {
            colors[n].displayColor = colors[n].color;
        }
	}

	public void AddColorsToSyncItem()
	{
		// The array is new, but Colors is a class, so both items refer to the same Colors objects,
		// and an edit to one entry shows in both.
		syncItem.colors = new Colors[colors.Length];
		for (int n = 0; n < syncItem.colors.Length; n++)
			syncItem.colors[n] = colors[n];
	}

	public void CopyColorsFromSyncItem()
	{
		colors = new Colors[syncItem.colors.Length];
		for (int n = 0; n < colors.Length; n++)
			colors[n] = syncItem.colors[n];
	}

	void Awake()
	{
		// Precomputes each color's matrix before any Start method runs.
		foreach (Colors p in colors)
			p.Init();
	}

    [ContextMenu("Collect info")]
	public void CollectInfo()
	{
		myTransform = transform;
        mySprite = GetComponent<UVASingle>();

		// This cast throws unless the sprite's MeshCare is a QuadMesh.
		myMesh = (QuadMesh)mySprite.MeshCare;

		// Guarantees at least one color: plain white with H, S and V of 1.
		if (colors == null || colors.Length == 0)
		{
			colors = new Colors[1];
			colors[0] = new Colors();
			colors[0].color = Color.white;
            colors[0].H = colors[0].S = colors[0].V = 1;
            colors[0].displayColor = Color.white;
		}
	}

	public void _previewTemp()
	{
		GameObject previewGameObject = GameObject.Find("-Preview-");
		UVASingle preview = previewGameObject.GetComponent<UVASingle>();

		preview.MeshCare.MeshScale = mySprite.MeshCare.MeshScale;
		preview.MeshCare.Anchor = mySprite.MeshCare.Anchor;
		
		// The preview is placed at the item's x and y, 10 units lower on z.
		previewGameObject.transform.position = new Vector3(myTransform.position.x, myTransform.position.y, myTransform.position.z - 10);

		float ht = this.ht;
		float st = this.st;
		float vt = this.vt;

		Matrix3x3 matrice = new Matrix3x3();

		// Hue is in degrees, and vsu and vsw scale its cosine and sine by V*S. With H 0, S 1 and V
		// 1 the matrix is near identity: the diagonal is 1, m20 and m21 are -0.001, and the rest
		// are 0.
		float vsu = vt * st * Mathf.Cos(ht * Mathf.PI / 180);
		float vsw = vt * st * Mathf.Sin(ht * Mathf.PI / 180);
		matrice.m00 = (0.299f * vt) + (0.701f * vsu) + (0.168f * vsw);
		matrice.m01 = (0.587f * vt) - (0.587f * vsu) + (0.330f * vsw);
		matrice.m02 = (0.114f * vt) - (0.114f * vsu) - (0.497f * vsw);
		matrice.m10 = (0.299f * vt) - (0.299f * vsu) - (0.328f * vsw);
		matrice.m11 = (0.587f * vt) + (0.413f * vsu) + (0.035f * vsw);
		matrice.m12 = (0.114f * vt) - (0.114f * vsu) + (0.292f * vsw);
		matrice.m20 = (0.299f * vt) - (0.300f * vsu) + (1.25f * vsw);
		matrice.m21 = (0.587f * vt) - (0.588f * vsu) - (1.05f * vsw);
		matrice.m22 = (0.114f * vt) + (0.886f * vsu) - (0.203f * vsw);

		GameObject.Find("Texture Utility").
			GetComponent<TextureUtility>().Copy(mySprite, preview, temp, ht, st, vt, matrice);
	}

	public void _preview(int previewIndex)
    {
		// An out-of-range index only logs an error and leaves the preview unchanged.
		if (previewIndex < 0 || previewIndex >= colors.Length)
		{
			Debug.LogError("Index out of range");
			return;
		}

		GameObject previewGameObject = GameObject.Find("-Preview-");
		UVASingle preview = previewGameObject.GetComponent<UVASingle>();

		preview.MeshCare.MeshScale = mySprite.MeshCare.MeshScale;
		preview.MeshCare.Anchor = mySprite.MeshCare.Anchor;
		
		previewGameObject.transform.position = new Vector3(myTransform.position.x, myTransform.position.y, myTransform.position.z - 10);

		// Builds the same matrix as _previewTemp, but from the stored variant's HSV instead of the
		// temporary fields.
		float ht = colors[previewIndex].H;
		float st = colors[previewIndex].S;
		float vt = colors[previewIndex].V;

		Matrix3x3 matrice = new Matrix3x3();

		float vsu = vt * st * Mathf.Cos(ht * Mathf.PI / 180);
		float vsw = vt * st * Mathf.Sin(ht * Mathf.PI / 180);
		matrice.m00 = (0.299f * vt) + (0.701f * vsu) + (0.168f * vsw);
		matrice.m01 = (0.587f * vt) - (0.587f * vsu) + (0.330f * vsw);
		matrice.m02 = (0.114f * vt) - (0.114f * vsu) - (0.497f * vsw);
		matrice.m10 = (0.299f * vt) - (0.299f * vsu) - (0.328f * vsw);
		matrice.m11 = (0.587f * vt) + (0.413f * vsu) + (0.035f * vsw);
		matrice.m12 = (0.114f * vt) - (0.114f * vsu) + (0.292f * vsw);
		matrice.m20 = (0.299f * vt) - (0.300f * vsu) + (1.25f * vsw);
		matrice.m21 = (0.587f * vt) - (0.588f * vsu) - (1.05f * vsw);
		matrice.m22 = (0.114f * vt) + (0.886f * vsu) - (0.203f * vsw);

		GameObject.Find("Texture Utility").
			GetComponent<TextureUtility>().Copy(mySprite, preview, colors[previewIndex].color, ht, st, vt, matrice);
	}

    public void ActiveSparkleGenerators()
    {
        for (int n = 0; n < sparkleGenerators.Length; n++)
			if (sparkleGenerators[n] != null)
            	sparkleGenerators[n].Activate();
    }

    public void DeactiveSparkleGenerators()
    {
        for (int n = 0; n < sparkleGenerators.Length; n++)
			if (sparkleGenerators[n] != null)
            	sparkleGenerators[n].Deactivate();
    }

    public void SetSparklesAlpha(float alpha)
    {
        for (int n = 0; n < sparkleGenerators.Length; n++)
			if (sparkleGenerators[n] != null)
            	sparkleGenerators[n].SetAlpha(alpha);
    }
}

/// <summary>
/// Serializable so each variant's price, colors, HSV and matrix are stored with the SourceItem and
/// editable in the inspector.
/// </summary>
[System.Serializable]
public class Colors
{
	// it's for purchase scenario
	public int price;

	public Color color;
	public float H;
	public float S;
	public float V;
   
    public Color displayColor;

	public Matrix3x3 matrice;

	public void Init()
	{
		// All-zero H, S and V leave matrice as it was. Any other triple rebuilds it with the same
		// formula the preview methods use.
		if (H != 0 || S != 0 || V != 0)
		{
			float vsu = V * S * Mathf.Cos(H * Mathf.PI / 180);
			float vsw = V * S * Mathf.Sin(H * Mathf.PI / 180);
			matrice.m00 = (0.299f * V) + (0.701f * vsu) + (0.168f * vsw);
			matrice.m01 = (0.587f * V) - (0.587f * vsu) + (0.330f * vsw);
			matrice.m02 = (0.114f * V) - (0.114f * vsu) - (0.497f * vsw);
			matrice.m10 = (0.299f * V) - (0.299f * vsu) - (0.328f * vsw);
			matrice.m11 = (0.587f * V) + (0.413f * vsu) + (0.035f * vsw);
			matrice.m12 = (0.114f * V) - (0.114f * vsu) + (0.292f * vsw);
			matrice.m20 = (0.299f * V) - (0.300f * vsu) + (1.25f * vsw);
			matrice.m21 = (0.587f * V) - (0.588f * vsu) - (1.05f * vsw);
			matrice.m22 = (0.114f * V) + (0.886f * vsu) - (0.203f * vsw);
		}
	}
}
