using UnityEngine;

/// <summary>
/// Hero development panel opened over the lineup: one child per FormationPromoteType
/// (HeroStrengthen, HeroRelive, HeroFriendship, HeroAssociation, HeroStone), of which only the chosen
/// one is shown, bound to the selected hero with the lineup's handler. A single panel exists;
/// Show switches it, UpdateHero hands the shown child the new hero, Hide removes it.
/// </summary>
public class FormationOthersViewPopup : MonoBehaviour
{
    private static FormationOthersViewPopup mInstance;

    private FormationPromoteType mType;

    public static void Show(FormationPromoteType type, FormationItemValue item, Transform parent, TypeEventHandler handler)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("FormationOthersViewPopup", "Formation");
            mInstance = NGUITools.AddChild(parent.gameObject, prefab).GetComponent<FormationOthersViewPopup>();
            // The panels HeroPromotePopup shares come from their own view files.
            foreach (string name in new string[] { "HeroStrengthen", "HeroRelive", "HeroAssociation" })
            {
                NGUITools.AddChild(mInstance.gameObject, AssetManager.LoadAtModule(name, "Formation")).name = name;
            }
        }
        mInstance.mType = type;
        Transform t = mInstance.transform;
        UnityHelper.GetObject(t, "HeroStrengthen").SetActive(type == FormationPromoteType.Strengthen);
        UnityHelper.GetObject(t, "HeroRelive").SetActive(type == FormationPromoteType.Relive);
        UnityHelper.GetObject(t, "HeroFriendship").SetActive(type == FormationPromoteType.Friendship);
        UnityHelper.GetObject(t, "HeroAssociation").SetActive(type == FormationPromoteType.Association);
        UnityHelper.GetObject(t, "HeroStone").SetActive(type == FormationPromoteType.Stone);
        switch (type)
        {
            case FormationPromoteType.Strengthen:
                UnityHelper.Get<FormationHeroStrengthenController>(t, "HeroStrengthen").Handler = handler;
                break;
            case FormationPromoteType.Relive:
                UnityHelper.Get<FormationHeroReliveController>(t, "HeroRelive").Handler = handler;
                break;
            case FormationPromoteType.Friendship:
                UnityHelper.Get<FormationHeroFriendshipController>(t, "HeroFriendship").Handler = handler;
                break;
            case FormationPromoteType.Association:
                UnityHelper.Get<FormationHeroAssociationController>(t, "HeroAssociation").TypeHandler = handler;
                break;
        }
        UpdateHero(item);
    }

    /// <summary>
    /// Gives the shown child the hero now selected in the lineup.
    /// </summary>
    public static void UpdateHero(FormationItemValue item)
    {
        if (mInstance == null || item == null)
        {
            return;
        }
        Transform t = mInstance.transform;
        switch (mInstance.mType)
        {
            case FormationPromoteType.Strengthen:
                UnityHelper.Get<FormationHeroStrengthenController>(t, "HeroStrengthen").Data = item;
                break;
            case FormationPromoteType.Relive:
                UnityHelper.Get<FormationHeroReliveController>(t, "HeroRelive").Data = item;
                break;
            case FormationPromoteType.Friendship:
                UnityHelper.Get<FormationHeroFriendshipController>(t, "HeroFriendship").Data = item;
                break;
            case FormationPromoteType.Association:
                UnityHelper.Get<FormationHeroAssociationController>(t, "HeroAssociation").Data = item;
                break;
            case FormationPromoteType.Stone:
                UnityHelper.Get<FormationHeroStoneController>(t, "HeroStone").Data = item.hero;
                break;
        }
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            Destroy(mInstance.gameObject);
            mInstance = null;
        }
    }
}
