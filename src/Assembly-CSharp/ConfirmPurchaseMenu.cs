/*
 * Confirms the purchase of a character, an item model, or one colour of an item. Each Activate
 * overload records the target, clears bought, shows its own title and preview, and looks up the
 * price from its price level in priceLevels. OK sets Bought and closes; Cancel only closes. The
 * chosen indices, price and result stay readable through the properties after the dialog closes.
 */
using UnityEngine;

public class ConfirmPurchaseMenu : MenuBase {
	
	public QuadMesh myMesh;
	public TextMesh priceText;
	public TextMesh price2Text;
	public TextMesh title;
	public TextMesh titleShadow;
	public ColorButton okButton;
	public ColorButton cancelButton;
	public GameObject colorGameObject;
	public QuadMesh colorMesh;
	public Transform colorTransform;
	public Transform priceLineTransform;
	
	/// <summary>
	/// colorIndex and characterIndex use -1 for "not part of this purchase".
	/// </summary>
	private int partIndex;
	private int modelIndex;
	private int colorIndex;

	private int characterIndex;

	private int price;

	private bool bought;

	
	#region properties
	
	public bool Bought{
		get{
			return bought;
		}
	}
	
	public int Price{
		get{
			return price;
		}
	}
	
	public int ColorIndex{
		get{
			return colorIndex;
		}
	}
	
	public int ModelIndex{
		get{
			return modelIndex;
		}
	}

	public int CharacterIndex{
		get{
			return characterIndex;
		}
	}
	
	public int PartIndex{
		get{
			return partIndex;
		}
	}
	
	#endregion
	

	protected override void Init () {	
		okButton.OnPressed += okButton_OnPressed;
		cancelButton.OnPressed += cancelButton_OnPressed;
	}

	void cancelButton_OnPressed (ColorButton button)
	{
		Close();
	}

	void okButton_OnPressed (ColorButton button)
	{
		// Set before Close, so Bought is already true when the menu closes.
		bought = true;
		Close();
	}
	
	
	/// <summary>
	/// Character purchase: the item preview and colour swatch are hidden, the price line moves up
	/// to y 35, and the price comes from that character's level in characterSelectMenu.info.
	/// </summary>
	public void Activate(int characterIndex){
		title.text = titleShadow.text = Localization.Instance.BuyCharacterText();
		priceLineTransform.localPosition = new Vector3(priceLineTransform.localPosition.x, 35, priceLineTransform.localPosition.z);
		this.characterIndex = characterIndex;
		bought = false;
		Activate();
		myMesh.Visible = false;
		colorGameObject.SetActive(false);
		
		price = GeneralSettings.Instance.priceLevels[UIManager.Instance.characterSelectMenu.info[characterIndex].price];
		price2Text.text = priceText.text = price+"";
	}
	
	/// <summary>
	/// Model purchase: the preview copies the source mesh's material and UVs, scaled with
	/// ColorButton.GetScaledSize to 100, and the price uses the model's level.
	/// </summary>
	public void Activate(int partIndex,int modelIndex){
		SourceItem s = GameController.Instance.GetSourceItems(partIndex)[modelIndex];
		QuadMesh q = s.myMesh;
		title.text = titleShadow.text = Localization.Instance.BuyItemText();
		priceLineTransform.localPosition = new Vector3(priceLineTransform.localPosition.x, -10, priceLineTransform.localPosition.z);
		
		this.partIndex = partIndex;
		this.modelIndex = modelIndex;
		colorIndex = -1;
		characterIndex = -1;
		myMesh.Visible = true;
		bought = false;
		Activate();
		myMesh.GetMeshRenderer().sharedMaterial = q.renderer.sharedMaterial;
		myMesh.UVCoord = q.UVCoord;
		colorGameObject.SetActive(false);		
		myMesh.MeshScale = ColorButton.GetScaledSize(q.MeshScale, 100);
		price = GeneralSettings.Instance.priceLevels[s.price];
		price2Text.text = priceText.text = price+"";
	}
	
	/// <summary>
	/// Colour purchase: like the model dialog, plus a swatch placed at the preview's right edge;
	/// the price comes from the colour's level, not the model's.
	/// </summary>
	public void Activate(int partIndex, int modelIndex, int colorIndex){
		SourceItem source = GameController.Instance.GetSourceItems(partIndex)[modelIndex];
		QuadMesh q = source.myMesh;
		
		Colors c = source.colors[colorIndex];
		this.partIndex = partIndex;
		this.modelIndex = modelIndex;
		this.colorIndex = colorIndex;
		characterIndex = -1;
		title.text = titleShadow.text = Localization.Instance.BuyItemText();
		priceLineTransform.localPosition = new Vector3(priceLineTransform.localPosition.x, -10, priceLineTransform.localPosition.z);
		
		myMesh.Visible = true;
		bought = false;
		Activate();
		myMesh.GetMeshRenderer().sharedMaterial = q.renderer.sharedMaterial;
		myMesh.UVCoord = q.UVCoord;
		myMesh.MeshScale = ColorButton.GetScaledSize(q.MeshScale, 100);
		colorTransform.localPosition = new Vector3( myMesh.MeshScale.x/2, -20 , colorTransform.localPosition.z);
		colorMesh.SolidColor = c.displayColor;
		colorGameObject.SetActive(true);

		this.price = GeneralSettings.Instance.priceLevels[c.price];
		price2Text.text = priceText.text = price+"";
	}
	
}
