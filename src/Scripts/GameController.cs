/*
 * Central controller for dressing up the character. It pairs each FacePart's array of SourceItem
 * choices with the DestinationItem that shows it, and tracks the selected model and color per
 * part. UI calls go through ItemSelected, which applies a choice via TextureUtility.ReplaceItems,
 * toggles sparkle generators, may play the ChangingEffect, and saves to PlayerPrefs under keys
 * scoped by the character index. LoadCharacter restores saved or preset choices, and
 * RandomAppearance picks free or purchased items. Start builds the lookup arrays, so it must
 * finish first.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the last instance to wake becomes Instance.
	/// </summary>
	private static GameController _instance;
    public static GameController Instance { get { return _instance; } }
   
    public string appID;

    public bool doSorting;
    public bool doSortingFentelioAlg;
    public Transform sourceBodyTransform;
    public Transform destBodyTransform;
    public GameObject destinationBodyGameObject;

    public QuadMesh destSkinMesh;
    public UVASingle preview;
    public ChangingEffect changingEffect;

    /// <summary>
    /// Local position used for screenshots. destBodyNormalPos is captured in Start and is the base
    /// for the default position.
    /// </summary>
    public Vector3 destBodyScreenshotPos;
    private Vector3 destBodyNormalPos;
    /// <summary>
    /// Part of every PlayerPrefs key this class reads or writes, so LoadCharacter must set it
    /// before items are saved.
    /// </summary>
    private int characterIndex;

	void Awake()
	{
		_instance = this;
	}

    public SourceItem[] sourceDresses;
    public SourceItem[] sourceHairs;
    public SourceItem[] sourceEyes;
    public SourceItem[] sourceFacials;
    public SourceItem[] sourceEyebrows;
    public SourceItem[] sourceLips;
    public SourceItem[] sourceEarings;
    public SourceItem[] sourceEyeShadows;
    public SourceItem[] sourceEyelashes;
    public SourceItem[] sourceNecklaces;
    public SourceItem[] sourceBlushers;
    public SourceItem[] sourceSunglasses;
    public SourceItem[] sourceTattos;
    public SourceItem[] sourceTiaras;
    public SourceItem[] sourceSkin;
    
	public DestinationItem destDresses;
    public DestinationItem destHairs;
    public DestinationItem destEye;
    public DestinationItem destFacial;
    public DestinationItem destEyebrow;
    public DestinationItem destLip;
    public DestinationItem destEarings;
    public DestinationItem destEyeShadow;
    public DestinationItem destEyelashes;
    public DestinationItem destNecklace;
    public DestinationItem destBlusher;
    public DestinationItem destSunglasses;
    public DestinationItem destTatto;
    public DestinationItem destTiara;

    /// <summary>
    /// Indexed by (int)FacePart. sourceItems has one slot more than destItems, and that extra slot
    /// holds Skin, which has no DestinationItem.
    /// </summary>
    private SourceItem[][] sourceItems;
    private DestinationItem[] destItems;

    /// <summary>
    /// The chosen model and color for each part. A model of -1 means the part is hidden and has no
    /// active item.
    /// </summary>
    private int[] selectedModelIndex;
    private int[] selectedColorIndex;

    IEnumerator Start()
    {
        destBodyNormalPos = destBodyTransform.localPosition;

        // The order must match the FacePart slots filled in sourceItems below, because
        // destItems[(int)facePart] is how a part's destination is found.
        destItems = new DestinationItem[] { destDresses, destEarings, destEyeShadow, destEyebrow, destEyelashes, destEye, destFacial, destHairs, destLip,
			destNecklace, destBlusher, destSunglasses, destTatto, destTiara };
        
        sourceItems = new SourceItem[destItems.Length + 1][]; // the last element is skin
        sourceItems[(int)FacePart.Dress] = sourceDresses;
        sourceItems[(int)FacePart.Earing] = sourceEarings;
        sourceItems[(int)FacePart.EyeShadow] = sourceEyeShadows;
        sourceItems[(int)FacePart.Eyebrows] = sourceEyebrows;
        sourceItems[(int)FacePart.Eyelashes] = sourceEyelashes;
        sourceItems[(int)FacePart.Eyes] = sourceEyes;
        sourceItems[(int)FacePart.Facials] = sourceFacials;
        sourceItems[(int)FacePart.Hairs] = sourceHairs;
        sourceItems[(int)FacePart.Lipsticks] = sourceLips;
        sourceItems[(int)FacePart.Necklace] = sourceNecklaces;
        sourceItems[(int)FacePart.Blusher] = sourceBlushers;
        sourceItems[(int)FacePart.Sunglasses] = sourceSunglasses;
        sourceItems[(int)FacePart.Tatto] = sourceTattos;
        sourceItems[(int)FacePart.Tiara] = sourceTiaras;
        sourceItems[(int)FacePart.Skin] = sourceSkin;

		// The rest of the setup runs after the first frame has finished rendering, not in Start's
		// first step.
		yield return new WaitForEndOfFrame();
		
		// Finds the largest model count over all parts and the largest color count over all
		// models, so the UI creates enough buttons for any part. E.g. 12 hairs and 9 dresses give
		// 12 model buttons. Every source array must be assigned, since a null one throws here.
		int maxModels = 0;
		int maxColors = 0;
		for (int n = 0; n < sourceItems.Length; n++)
		{
			maxModels = Mathf.Max(maxModels, sourceItems[n].Length);
			for (int m = 0; m < sourceItems[n].Length; m++)
				maxColors = Mathf.Max(maxColors, sourceItems[n][m].colors.Length);
		}

        UIManager.Instance.CreateButtons(maxModels, maxColors);

        // These arrays are zero-filled, so until LoadCharacter runs every part reads as model 0,
        // color 0.
        selectedModelIndex = new int[sourceItems.Length];
        selectedColorIndex = new int[sourceItems.Length];

        // The body stays hidden until ActivateScene turns it back on.
        DeactivateBody();
    }

    public void DeactivateBody()
    {
        destinationBodyGameObject.SetActive(false);
    }

    public void SetDestinationBodyToScreenshotPosition()
    {
        destBodyTransform.localPosition = destBodyScreenshotPos;
        // Shrinks the body to 70% for the screenshot. SetDestinationBodyToDefaultPosition restores
        // scale 1.
        destBodyTransform.localScale = new Vector3(.7f, .7f, .7f);
    }

    public void SetDestinationBodyToDefaultPosition()
    {
        // While ads are not removed, the body sits AdsHeight higher than the position captured in
        // Start.
        if (ItemsInfo.Instance.IsAdsRemoved)
            destBodyTransform.localPosition = destBodyNormalPos;
        else     
            destBodyTransform.localPosition = destBodyNormalPos + new Vector3(0, GeneralSettings.Instance.AdsHeight);
        
        destBodyTransform.localScale = new Vector3(1, 1, 1);
    }

    // it's function is for preventing of any problem with sparkles of items with hidden layer 
    public void SetAllSparkleGeneratorsActivity(bool enabled)
    {
        // When turned off, this clears every pooled sparkle and stops the generators of each
        // part's selected model. When turned on, it restarts only those generators. Parts at model
        // -1 are skipped because they have no item.
        if (!enabled)
        {
            SparklesPool.Instance.DeactivateAll();
            for (int n = 0; n < sourceItems.Length; n++)
                if (selectedModelIndex[n] != -1)
                    sourceItems[n][selectedModelIndex[n]].DeactiveSparkleGenerators();
        }
        else
            for (int n = 0; n < sourceItems.Length; n++)
                if (selectedModelIndex[n] != -1)
                    sourceItems[n][selectedModelIndex[n]].ActiveSparkleGenerators();
    }

    public void LoadCharacter(int characterIndex, bool defaultAppearance)
    {
        // Stored first because ItemSelected and LoadAlpha build their PlayerPrefs keys from it.
        this.characterIndex = characterIndex;

        // Stops the outgoing appearance's sparkles while selectedModelIndex still points at the
        // old items.
        SparklesPool.Instance.DeactivateAll();
        for (int n = 0; n < sourceItems.Length; n++)
            if (selectedModelIndex[n] != -1)
                sourceItems[n][selectedModelIndex[n]].DeactiveSparkleGenerators();

        CharacterInfo character = UIManager.Instance.characterSelectMenu.info[characterIndex];
        // Every destination is hidden. Only parts later selected with a model other than -1 are
        // shown again.
        for (int n = 0; n < destItems.Length; n++)
            destItems[n].mySprite.MeshCare.Visible = false;

        // The default path applies the character's preset through DefaultItemSelected, which saves
        // each choice and so overwrites the stored appearance. Blusher is always cleared, and -1
        // is passed as the color for parts without a preset color.
        if (defaultAppearance)
        {
            DefaultItemSelected(FacePart.Hairs, character.hairIndex, 0);
            DefaultItemSelected(FacePart.Dress, character.dressIndex, 0);
            DefaultItemSelected(FacePart.Eyes, character.eyeIndex, 0);
            DefaultItemSelected(FacePart.Eyebrows, character.eyebrowsIndex, 0);
            DefaultItemSelected(FacePart.Eyelashes, character.eyelashesIndex, 0);
            DefaultItemSelected(FacePart.EyeShadow, character.eyeShadowIndex, -1);
            DefaultItemSelected(FacePart.Lipsticks, character.lipstickIndex, 0);
            DefaultItemSelected(FacePart.Skin, 0, character.skinColorIndex);

            DefaultItemSelected(FacePart.Blusher, -1, -1);
            DefaultItemSelected(FacePart.Earing, character.earingIndex, -1);
            DefaultItemSelected(FacePart.Facials, character.facialIndex, 0);
            DefaultItemSelected(FacePart.Necklace, character.necklacesIndex, -1);
            DefaultItemSelected(FacePart.Sunglasses, character.sunglassesIndex, -1);
            DefaultItemSelected(FacePart.Tatto, character.tattoIndex, 0);
            DefaultItemSelected(FacePart.Tiara, character.tiaraIndex, -1);
        }
        else
        {
               // Saved path: each call reads the stored model and color, falling back to the
               // preset value given here when no key exists.
               ItemSelected(FacePart.Hairs, character.hairIndex, 0);
            ItemSelected(FacePart.Dress, character.dressIndex, 0);
            ItemSelected(FacePart.Eyes, character.eyeIndex, 0);
            ItemSelected(FacePart.Eyebrows, character.eyebrowsIndex, 0);
            ItemSelected(FacePart.Eyelashes, character.eyelashesIndex, 0);
            ItemSelected(FacePart.EyeShadow, character.eyeShadowIndex, -1);
            ItemSelected(FacePart.Lipsticks, character.lipstickIndex, 0);
            ItemSelected(FacePart.Skin, 0, character.skinColorIndex);

            ItemSelected(FacePart.Blusher, -1, -1);
            ItemSelected(FacePart.Earing, character.earingIndex, -1);
            ItemSelected(FacePart.Facials, character.facialIndex, 0);
            ItemSelected(FacePart.Necklace, character.necklacesIndex, -1);
            ItemSelected(FacePart.Sunglasses, character.sunglassesIndex, -1);
            ItemSelected(FacePart.Tatto, character.tattoIndex, 0);
            ItemSelected(FacePart.Tiara, character.tiaraIndex, -1);


			// On the saved path only, alpha-slider parts get their stored alpha back (1 if none
			// was saved), and their RGB is kept.
			for (int n = 0; n < destItems.Length; n++)
			{
				if (destItems[n].hasAlphaSlider)
				{
					float lastAlpha = LoadAlpha(n);
           			destItems[n].mySprite.MeshCare.SolidColor = new Color(destItems[n].mySprite.MeshCare.SolidColor.r, destItems[n].mySprite.MeshCare.SolidColor.g, destItems[n].mySprite.MeshCare.SolidColor.b, lastAlpha);
				}
			}
        }
    }

    // this method will be called while loading character
    void ItemSelected(FacePart facePart, int modelIndex, int colorIndex)
    {
        int partIndex = (int)facePart;

        // Keys look like "character2-model7" for character 2 and the part whose FacePart value is
        // 7.
        selectedModelIndex[partIndex] = PlayerPrefs.GetInt("character" + characterIndex + "-model" + partIndex, modelIndex);
        selectedColorIndex[partIndex] = PlayerPrefs.GetInt("character" + characterIndex + "-color" + partIndex, colorIndex);

        // The indices are already stored above, so saveChanges is false and they are not written
        // back to PlayerPrefs.
        ItemSelected(facePart, selectedModelIndex[partIndex], selectedColorIndex[partIndex], false, false);
    }

    // this method will be called while reseting or loading default appearance of character
    void DefaultItemSelected(FacePart facePart, int modelIndex, int colorIndex)
    {
        ItemSelected(facePart, modelIndex, colorIndex, false, true);
    }

    /// <summary>
    /// UI entry point. The effect plays only if it is requested and also enabled on that part's
    /// destination, and the choice is always saved.
    /// </summary>
    public void ItemSelected(FacePart facePart, int modelIndex, int colorIndex, bool doEffect)
    {
        if (doEffect)
			doEffect = destItems[(int)facePart].hasChangeEffect;

        ItemSelected(facePart, modelIndex, colorIndex, doEffect, true);
    }

    /// <summary>
    /// Applies one choice. modelIndex -1 hides the part, and the colorIndex is passed on to
    /// ReplaceItems. The previous model's sparkles stop before the new one's start, and the stored
    /// indices change only when saveChanges is true.
    /// </summary>
    public void ItemSelected(FacePart facePart, int modelIndex, int colorIndex, bool doEffect, bool saveChanges)
    {
        int a = (int)facePart;

        // This local shadows the field and holds only this part's choices.
        SourceItem[] sourceItems = GetSourceItems(a);

        // Picking a locked model or color records it through ItemsInfo.ItemPurchased, using the ID
        // the UI builds from part, model and color.
        if (modelIndex != -1 && ItemsInfo.Instance.IsModelLocked((int)a, modelIndex))
            ItemsInfo.Instance.ItemPurchased(UIManager.Instance.GetItemID((int)a, modelIndex));

        if (modelIndex != -1 && colorIndex != -1 && ItemsInfo.Instance.IsColorLocked((int)a, modelIndex, colorIndex))
            ItemsInfo.Instance.ItemPurchased(UIManager.Instance.GetItemID((int)a, modelIndex, colorIndex));

        // Skin has no DestinationItem: its model is always 0, and only the chosen color is applied
        // as destSkinMesh's solid color.
        if (facePart == FacePart.Skin)
            destSkinMesh.SolidColor = sourceItems[0].colors[colorIndex].color;
        else
        {
            DestinationItem destinationItem = GetDestinationItem(a);
            // Uses the index still stored for this part, which is the outgoing model when called
            // from the UI.
            if (selectedModelIndex[a] != -1)
                sourceItems[selectedModelIndex[a]].DeactiveSparkleGenerators();

            if (modelIndex == -1)
                destinationItem.mySprite.MeshCare.Visible = false;
            else
            {
                destinationItem.mySprite.MeshCare.Visible = true;

                UIManager.Instance.refreshingGameObject.SetActive(true);
                sourceItems[modelIndex].ActiveSparkleGenerators();

                // The slider's alpha is read before ReplaceItems and written back after it, so the
                // part keeps its transparency while its RGB comes from the new item.
                float lastAlpha = 0;
                if (destinationItem.hasAlphaSlider)
                    lastAlpha = destinationItem.mySprite.MeshCare.SolidColor.a;

                TextureUtility.Instance.ReplaceItems(sourceItems[modelIndex], destinationItem, colorIndex);
                if (destinationItem.hasAlphaSlider)
                    destinationItem.mySprite.MeshCare.SolidColor = new Color(destinationItem.mySprite.MeshCare.SolidColor.r, destinationItem.mySprite.MeshCare.SolidColor.g, destinationItem.mySprite.MeshCare.SolidColor.b, lastAlpha);

                if (doEffect)
                {
                    // The effect sprite copies the new item's UV, scale and color and moves to its
                    // x and y, keeping its own z. The cast requires the destination's MeshCare to
                    // be a QuadMesh.
                    QuadMesh quadMesh = (QuadMesh)destinationItem.mySprite.MeshCare;

                    changingEffect.mySprite.UVCoord = quadMesh.UVCoord;
                    changingEffect.mySprite.MeshScale = quadMesh.MeshScale;
                    changingEffect.mySprite.SolidColor = quadMesh.SolidColor;
                    changingEffect.myTransform.position = new Vector3(destinationItem.myTransform.position.x, destinationItem.myTransform.position.y,changingEffect.myTransform.position.z);

                    changingEffect.Activate();
                }

                UIManager.Instance.refreshingGameObject.SetActive(false);
            }
        }

        // The choice is persisted per character and part, e.g. under character0-model3 and
        // character0-color3.
        if (saveChanges)
        {
            selectedModelIndex[a] = modelIndex;
            selectedColorIndex[a] = colorIndex;

            PlayerPrefs.SetInt("character" + characterIndex + "-model" + a, selectedModelIndex[a]);
            PlayerPrefs.SetInt("character" + characterIndex + "-color" + a, selectedColorIndex[a]);
        }
    }

    public void DefaultAppearance()
    {
        // Reloads the current character's preset and saves it over the stored appearance.
        LoadCharacter(characterIndex, true);
    }

    public void RandomAppearance()
    {
        // Same teardown as LoadCharacter: stop the old sparkles, hide all destinations, then
        // reapply each part.
        SparklesPool.Instance.DeactivateAll();
        for (int n = 0; n < sourceItems.Length; n++)
            if (selectedModelIndex[n] != -1)
                sourceItems[n][selectedModelIndex[n]].DeactiveSparkleGenerators();

        CharacterInfo character = UIManager.Instance.characterSelectMenu.info[characterIndex];
        for (int n = 0; n < destItems.Length; n++)
            destItems[n].mySprite.MeshCare.Visible = false;

        int facePartInt = 0;
        int modelIndex = 0, colorIndex = 0;
        for (int n = 0; n < sourceItems.Length; n++)
        {
            facePartInt = n;
            FacePart facePart = (FacePart)facePartInt;

            // Hairs and Dress keep their current model but get a random color. Skin keeps model 0
            // and its current color.
            if (facePart == FacePart.Hairs || facePart == FacePart.Skin || facePart == FacePart.Dress)
            {
                modelIndex = selectedModelIndex[facePartInt];
                if (facePart == FacePart.Skin)
                {
                    modelIndex = 0;

                    colorIndex = selectedColorIndex[facePartInt];
                }
            }
            else if (selectedModelIndex[facePartInt] > -1)
            {
                // Other parts are randomized only while shown. A hidden part gets -1 and stays
                // hidden.
                modelIndex = colorIndex = 0;

                // --------------------------------------- model index process

                int availableNumber = 0;
                // Counts the models that are free (price 0) or already purchased.
                for (int m = 0; m < sourceItems[facePartInt].Length; m++)
                    if (sourceItems[facePartInt][m].price == 0 || ItemsInfo.Instance.IsItemPurchased(UIManager.Instance.GetItemID(facePartInt, m)))
                        availableNumber++;

                // Picks the ad-th available model by counting matches in ld. E.g. prices 0, 50, 0
                // with model 1 unbought give 2 available models, and ad 1 selects model 2. With
                // none available, Random.Range(0, 0) returns 0, nothing matches and the model
                // stays 0.
                int ad = Random.Range(0, availableNumber);
                int ld = -1;
                for (int m = 0; m < sourceItems[facePartInt].Length; m++)
                {
                    if (sourceItems[facePartInt][m].price == 0 || ItemsInfo.Instance.IsItemPurchased(UIManager.Instance.GetItemID(facePartInt, m)))
                    {
                        ld++;

                        if (ld == ad)
                        {
                            modelIndex = m;
                            break;
                        }
                    }
                }
            }
            else
                modelIndex = -1;

            // Parts left at -1 are skipped, so they keep their hidden state and their stored -1.
            if (modelIndex > -1)
            {
                if (facePart != FacePart.Skin)
                {
                    // --------------------------------------- color index process

                    if (facePart != FacePart.Eyebrows && facePart != FacePart.Eyelashes)
                    {
                        // The color is drawn the same way from the chosen model's free or
                        // purchased colors. Eyebrows and Eyelashes instead keep their current
                        // color.
                        int availableNumber = 0;
                        for (int m = 0; m < sourceItems[facePartInt][modelIndex].colors.Length; m++)
                            if (sourceItems[facePartInt][modelIndex].colors[m].price == 0 || ItemsInfo.Instance.IsItemPurchased(UIManager.Instance.GetItemID(facePartInt, modelIndex, m)))
                                availableNumber++;

                        int ad = Random.Range(0, availableNumber);
                        int ld = -1;
                        for (int m = 0; m < sourceItems[facePartInt][modelIndex].colors.Length; m++)
                        {
                            if (sourceItems[facePartInt][modelIndex].colors[m].price == 0 || ItemsInfo.Instance.IsItemPurchased(UIManager.Instance.GetItemID(facePartInt, modelIndex, m)))
                            {
                                ld++;

                                if (ld == ad)
                                {
                                    colorIndex = m;
                                    break;
                                }
                            }
                        }
                    }
                    else
                        colorIndex = GetSelectedColorIndex(facePart);
                }

                // Applied and saved, without the change effect.
                DefaultItemSelected((FacePart)facePartInt, modelIndex, colorIndex);
            }
        }
    }

    public void SaveAlpha(int partIndex, float alpha)
    {
        // Alpha is stored as an integer in thousandths, so 0.4567 becomes 457.
        PlayerPrefs.SetInt("character" + characterIndex + "-alpha" + partIndex, Mathf.RoundToInt(alpha * 1000)); // the simplest implementation that I can :)
    }

    public float LoadAlpha(int partIndex)
    {
        // A missing key defaults to 1000, which reads back as fully opaque 1.0.
        int lastAlpha = PlayerPrefs.GetInt("character" + characterIndex + "-alpha" + partIndex, 1000);
        return lastAlpha / 1000f;
    }

    public int GetSelectedModelIndex(FacePart part)
    {
        return GetSelectedModelIndex((int)part);
    }

    public int GetSelectedModelIndex(int index)
    {
        return selectedModelIndex[index];
    }

    public int GetSelectedColorIndex(FacePart part)
    {
        return GetSelectedColorIndex((int)part);
    }

    public int GetSelectedColorIndex(int partIndex)
    {
        return selectedColorIndex[partIndex];
    }

    public void ItemAlphaChanged(int partIndex)
    {
        // Persists the alpha the slider has already set on the destination's color.
        SaveAlpha(partIndex, destItems[partIndex].mySprite.MeshCare.SolidColor.a);
    }

    public SourceItem[] GetSourceItems(int index)
    {
        return sourceItems[index];
    }

    public DestinationItem GetDestinationItem(int index)
    {
        return destItems[index];
    }

    public void ActivateScene()
    {
        // Counterpart of DeactivateBody in Start: shows the body, then lets UIManager switch its
        // scene.
        destinationBodyGameObject.SetActive(true);

        UIManager.Instance.ActivateScene();
    }
}
