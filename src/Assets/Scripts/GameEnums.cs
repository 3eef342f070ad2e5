// the order of FacePart is the order of GameController's item arrays (Skin last)
public enum FacePart
{
    Dress, Earing, EyeShadow, Eyebrows, Eyelashes, Eyes, Facials, Hairs, Lipsticks,
    Necklace, Blusher, Sunglasses, Tatto, Tiara, Skin,
    SkinColor = Skin
}

// FreeCoinSlot's frames and Localization's free coins texts are in this order
public enum FreeCoinType
{
    Facebook, Twitter, VideoAds, RateOnStore, SharePicture
}

// GeneralSettings.appLinks is indexed by it
public enum PortalNames
{
    Play, Bazaar, PlayBazaar
}

public enum Panels
{
    Parts, Models, Colors
}

public enum messageType
{
    none, quit, reset
}
