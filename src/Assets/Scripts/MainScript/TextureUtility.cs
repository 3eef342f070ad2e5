/*
 * Copies a sprite's pixel rectangle from its source texture into the destination sprite's texture
 * region, optionally recoloring pixels through a 3x3 matrix. It then resizes the destination UV
 * rect and mesh to match. ReplaceItems is the entry point for item objects: it moves the
 * destination to the source's local position and chooses the plain or the colored copy. Both
 * copies pad a one-pixel border and call Apply once at the end. Textures are edited through
 * sharedMaterial, so every object using that material sees the change.
 */
using UnityEngine;
public class TextureUtility : MonoBehaviour
{
	private static TextureUtility _instance = null;
	public static TextureUtility Instance
	{
		get
		{
			return _instance;
		}
	}
	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		
	}
	
	/// <summary>
	/// H is an angle in degrees, and VSU and VSW are V·S·cos H and V·S·sin H. For example, H=0,
	/// S=1, V=1 gives VSU=1 and VSW=0, a matrix with 1 on the diagonal and near-zero elsewhere.
	/// With H, S and V all zero, the new Matrix3x3 is returned untouched.
	/// </summary>
	private Matrix3x3 CalculateMatrice(float H, float S, float V)
	{
		Matrix3x3 ret = new Matrix3x3();
		if(H!=0||S!=0||V!=0)
		{
			float VSU = V*S*Mathf.Cos(H*Mathf.PI/180);
			float VSW = V*S*Mathf.Sin(H*Mathf.PI/180);
			
			ret.m00 = (0.299f*V+0.701f*VSU+0.168f*VSW);
			ret.m01 = (0.587f*V-0.587f*VSU+0.330f*VSW);
			ret.m02 = (0.114f*V-0.114f*VSU-0.497f*VSW);
			
			ret.m10 = (0.299f*V-0.299f*VSU-0.328f*VSW);
			ret.m11 = (0.587f*V+0.413f*VSU+0.035f*VSW);
			ret.m12 = (0.114f*V-0.114f*VSU+0.292f*VSW);
			
			ret.m20 = (0.299f*V-0.3f*VSU+1.25f*VSW);
			ret.m21 = (0.587f*V-0.588f*VSU-1.05f*VSW);
			ret.m22 = (0.114f*V+0.886f*VSU-0.203f*VSW);
		}
		return ret;
	}
	
	/// <summary>
	/// Unpacks a Colors entry into the full colored copy.
	/// </summary>
	public void Copy(UVASingle sourceSprite, UVASingle destSprite, Colors color)
	{
		Copy(sourceSprite, destSprite, color.color, color.H, color.S, color.V, color.matrice);
	}
	
	public void Copy(UVASingle sourceSprite, UVASingle destSprite)
	{
		Texture2D sourceTexture = (Texture2D)sourceSprite.MeshCare.renderer.sharedMaterial.mainTexture;
		Texture2D destTexture = (Texture2D)destSprite.MeshCare.renderer.sharedMaterial.mainTexture;
		QuadMesh sourceQuadMesh = (QuadMesh)sourceSprite.MeshCare;
		QuadMesh destinationQuadMesh = (QuadMesh)destSprite.MeshCare;
		
		// UV bounds become pixel bounds by truncation; for example, xMin 0.25 and xMax 0.5 on a
		// 512-wide texture cover pixels 128 to 255, with the maximum exclusive.
		int sourceUvXMin = (int)(sourceQuadMesh.UVCoord.xMin*sourceTexture.width);
		int sourceUvXMax = (int)(sourceQuadMesh.UVCoord.xMax*sourceTexture.width);
		int sourceUvYMin = (int)(sourceQuadMesh.UVCoord.yMin * sourceTexture.height);
		int sourceUvYMax = (int)(sourceQuadMesh.UVCoord.yMax * sourceTexture.height);
		
		float width = (sourceQuadMesh.UVCoord.xMax - sourceQuadMesh.UVCoord.xMin);
		float height = (sourceQuadMesh.UVCoord.yMax - sourceQuadMesh.UVCoord.yMin);
		
		int sourceUvWidth = (int)(width * sourceTexture.width);
		int sourceUvHeight = (int)(height * sourceTexture.height);
		
		// The destination keeps its own UV origin; only the size of its UV rect is replaced below.
		int destUvXMin = (int)(destinationQuadMesh.UVCoord.xMin * destTexture.width);
		int destUvYMin = (int)(destinationQuadMesh.UVCoord.yMin * destTexture.height);
		
		for(int y=sourceUvYMin;y<sourceUvYMax;y++)
			for(int x=sourceUvXMin;x<sourceUvXMax;x++)
			{
				int i = x-sourceUvXMin;
				int j = y-sourceUvYMin;
				Color color = sourceTexture.GetPixel(x,y);
				destTexture.SetPixel(i+destUvXMin, j+destUvYMin, color);
			}
		
		// Pads a one-pixel border around the pasted region with the source region's edge pixels,
		// so samples just outside the region repeat its edge colors.
		for(int y=sourceUvYMin;y<sourceUvYMax;y++)
		{
			destTexture.SetPixel(destUvXMin-1, y-sourceUvYMin+destUvYMin, sourceTexture.GetPixel(sourceUvXMin, y));
			destTexture.SetPixel(destUvXMin+sourceUvWidth, y-sourceUvYMin+destUvYMin, sourceTexture.GetPixel(sourceUvXMax-1, y));
		}
		for(int x=sourceUvXMin;x<sourceUvXMax;x++)
		{
			destTexture.SetPixel(x-sourceUvXMin+destUvXMin, destUvYMin-1, sourceTexture.GetPixel(x, sourceUvYMin));
			destTexture.SetPixel(x-sourceUvXMin+destUvXMin, destUvYMin+sourceUvHeight, sourceTexture.GetPixel(x, sourceUvYMax-1));
		}
		
		// The new UV size is the source UV size rescaled by the texture width and height ratio, so
		// it spans the same pixel count; for example, 0.25 of a 512-wide source becomes 0.125 of a
		// 1024-wide destination.
		float scalex = ((float)sourceTexture.width/(float)destTexture.width);
		float scaley = ((float)sourceTexture.height/(float)destTexture.height);
		
		destinationQuadMesh.UVCoord = new Rect(destinationQuadMesh.UVCoord.x, destinationQuadMesh.UVCoord.y, width*scalex, height*scaley);
		
		// Uploads all the SetPixel changes at once, after every write.
		destTexture.Apply();
		
		// The plain copy carries no color, so the tint is reset to white.
		destSprite.MeshCare.MeshScale = sourceSprite.MeshCare.MeshScale;
		destSprite.MeshCare.SolidColor = Color.white;
	}
	
	/// <summary>
	/// Same layout as the plain copy, but pixels with alpha above zero go through
	/// DoColorOperations. Fully transparent pixels and the border padding are copied unaltered, and
	/// the mesh is tinted with color.
	/// </summary>
	public void Copy(UVASingle sourceSprite, UVASingle destSprite, Color color, float h, float s, float v, Matrix3x3 matrice)
	{
		Texture2D sourceTexture = (Texture2D)sourceSprite.MeshCare.renderer.sharedMaterial.mainTexture;
		Texture2D destTexture = (Texture2D)destSprite.MeshCare.renderer.sharedMaterial.mainTexture;
		QuadMesh sourceQuadMesh = (QuadMesh)sourceSprite.MeshCare;
		QuadMesh destinationQuadMesh = (QuadMesh)destSprite.MeshCare;
		
		int sourceUvXMin = (int)(sourceQuadMesh.UVCoord.xMin*sourceTexture.width);
		int sourceUvXMax = (int)(sourceQuadMesh.UVCoord.xMax*sourceTexture.width);
		int sourceUvYMin = (int)(sourceQuadMesh.UVCoord.yMin * sourceTexture.height);
		int sourceUvYMax = (int)(sourceQuadMesh.UVCoord.yMax * sourceTexture.height);
		
		float width = (sourceQuadMesh.UVCoord.xMax - sourceQuadMesh.UVCoord.xMin);
		float height = (sourceQuadMesh.UVCoord.yMax - sourceQuadMesh.UVCoord.yMin);
		
		int sourceUvWidth = (int)(width * sourceTexture.width);
		int sourceUvHeight = (int)(height * sourceTexture.height);
		
		int destUvXMin = (int)(destinationQuadMesh.UVCoord.xMin * destTexture.width);
		int destUvYMin = (int)(destinationQuadMesh.UVCoord.yMin * destTexture.height);
		
		for(int y=sourceUvYMin;y<sourceUvYMax;y++)
			for(int x=sourceUvXMin;x<sourceUvXMax;x++)
			{
				int i = x-sourceUvXMin;
				int j = y-sourceUvYMin;
				Color sc = sourceTexture.GetPixel(x,y);
				if(sc.a>0)
				{
					sc = DoColorOperations(sc, color, h, s, v, matrice);
				}
				destTexture.SetPixel(i+destUvXMin, j+destUvYMin, sc);
			}
		
		for(int y=sourceUvYMin;y<sourceUvYMax;y++)
		{
			destTexture.SetPixel(destUvXMin-1, y-sourceUvYMin+destUvYMin, sourceTexture.GetPixel(sourceUvXMin, y));
			destTexture.SetPixel(destUvXMin+sourceUvWidth, y-sourceUvYMin+destUvYMin, sourceTexture.GetPixel(sourceUvXMax-1, y));
		}
		for(int x=sourceUvXMin;x<sourceUvXMax;x++)
		{
			destTexture.SetPixel(x-sourceUvXMin+destUvXMin, destUvYMin-1, sourceTexture.GetPixel(x, sourceUvYMin));
			destTexture.SetPixel(x-sourceUvXMin+destUvXMin, destUvYMin+sourceUvHeight, sourceTexture.GetPixel(x, sourceUvYMax-1));
		}
		
		float scalex = ((float)sourceTexture.width/(float)destTexture.width);
		float scaley = ((float)sourceTexture.height/(float)destTexture.height);
		
		destinationQuadMesh.UVCoord = new Rect(destinationQuadMesh.UVCoord.x, destinationQuadMesh.UVCoord.y, width*scalex, height*scaley);
		
		destTexture.Apply();
		
		destSprite.MeshCare.MeshScale = sourceSprite.MeshCare.MeshScale;
		destSprite.MeshCare.SolidColor = color;
	}

    /// <summary>
    /// When h, s and v are all zero the pixel passes through and matrice is ignored; the tint is
    /// applied separately through the mesh color set in Copy.
    /// </summary>
    Color DoColorOperations(Color sourceColor, Color multiplyColor, float h, float s, float v, Matrix3x3 matrice)
	{
		Color ret = sourceColor;
		if(h!=0||s!=0||v!=0)
		{
			ret = DoHSV(ret, h, s, v, matrice);
		}
		return ret;
	}
	
	/// <summary>
	/// Multiplies RGB as a column vector by matrice and keeps the alpha; H, S and V are not read,
	/// so the matrix must already encode them.
	/// </summary>
	Color DoHSV(Color sourceColor, float H, float S, float V, Matrix3x3 matrice)
	{
		return new Color(matrice.m00 * sourceColor.r + matrice.m01 * sourceColor.g + matrice.m02 * sourceColor.b,
						matrice.m10 * sourceColor.r + matrice.m11 * sourceColor.g + matrice.m12 * sourceColor.b,
						matrice.m20 * sourceColor.r + matrice.m21 * sourceColor.g + matrice.m22 * sourceColor.b,
						sourceColor.a);
	}
	
	/// <summary>
	/// A colorIndex of -1 or an item without colors takes the plain copy with a white tint;
	/// otherwise the chosen color entry supplies the tint, H, S, V and matrix.
	/// </summary>
	public void ReplaceItems(SourceItem sourceItem, DestinationItem destItem, int colorIndex)
	{
		destItem.myTransform.localPosition = sourceItem.myTransform.localPosition;
		if(colorIndex==-1||sourceItem.colors.Length==0)
		{
			TextureUtility.Instance.Copy(sourceItem.mySprite, destItem.mySprite);
		}
		else
		{
			TextureUtility.Instance.Copy(sourceItem.mySprite, destItem.mySprite, sourceItem.colors[colorIndex].color, sourceItem.colors[colorIndex].H, sourceItem.colors[colorIndex].S, sourceItem.colors[colorIndex].V, sourceItem.colors[colorIndex].matrice);
		}
	}

	/// <summary>
	/// There is no -1 or empty-colors check here, so colorIndex must be a valid index into
	/// sourceItem.colors.
	/// </summary>
	public void ReplaceItems(SourceItem sourceItem, UVASingle destSprite, Transform destTransform, int colorIndex)
	{
		destTransform.localPosition = sourceItem.myTransform.localPosition;
		TextureUtility.Instance.Copy(sourceItem.mySprite, destSprite, sourceItem.colors[colorIndex].color, sourceItem.colors[colorIndex].H, sourceItem.colors[colorIndex].S, sourceItem.colors[colorIndex].V, sourceItem.colors[colorIndex].matrice);
	}
}
