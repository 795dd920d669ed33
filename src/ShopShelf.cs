/*
 * Shows one shop shelf. CreateShelf stores the shelf data and two tap callbacks, places one pooled
 * ShopItem per item entry along a row and hides leftover pooled items. SetShelfLayout then picks
 * the frame, badge, label and category-button look by matching the data's type strings against
 * layout lists set in the inspector. Item taps come back through OnTappedShopItem and the category
 * button calls CategoryButtonReleased, both forwarding to the stored callbacks. ShopItem instances
 * stay in m_shopItemList and are reused across CreateShelf calls, so a shelf can be refilled
 * without new instances, and Destroy tears down the pool and the shelf object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopShelf : MonoBehaviour {

    [SerializeField]
    private GameObject m_shopItemPrefab = null;

    [SerializeField]
    private ShopShelfCategoryButton m_categoryButton;

    [SerializeField]
    private exSpriteBorder m_ShelfSpriteBorder = null; // 棚用のパーツです

    [SerializeField]
    private GameObject m_BadgeObject = null; // 棚に張る名前のパーツです

    [SerializeField]
    private exSprite m_BadgeSprite = null; // 棚に張る名前バグのパーツです 名前データがない場合非表示にします
    [SerializeField]
    private exSprite m_BadgeIconSprite = null; // 棚に張る名前バグのアイコンのパーツです
    [SerializeField]
    private TextMeshHelper m_BadgeTextMeshHelper = null; // 棚につける名前バグ文字のパーツです

    [SerializeField]
    private GameObject m_LabelObject = null;
    [SerializeField]
    private TextMeshHelper m_LabelTextMeshHelper = null;
    [SerializeField]
    private exSpriteBorder m_LabelSpriteBorder = null;

    [SerializeField]
    private List<ShopShelfLayout.ShelfLayout > m_shelfLayoutList = null; // 棚のレイアウト
    [SerializeField]
    private List<ShopShelfLayout.BadgeLayout> m_badgeLayoutList = null; // バッチのレイアウト
    [SerializeField]
    private List<ShopShelfLayout.LabelLayout > m_labelLayoutList = null; // ラベルのレイアウト

    private Transform m_transformCache;


    /// <summary>
    /// Item slot i is placed at x = -360 + 240 * i, so slot 0 sits at -360 and slot 3 at 360.
    /// </summary>
    public static readonly float BASE_POSITION_LEFT_ALIGMENT = -360;
    public static readonly float DICETANCE_LEFT_ALIGMENT     = 240;

    /// <summary>
    /// A pool indexed by slot; entries past the current item count are kept but hidden.
    /// </summary>
    private List<ShopItem> m_shopItemList = new List<ShopItem>();


    public Transform m_transform
    {
        // Looks up transform once and reuses the cached value.
        get { return m_transformCache ?? (m_transformCache = transform); }
    }

    public Data m_shopShelfData;

    /// <summary>
    /// A plain description of one shelf; the ShopLayoutModel constructor copies the layout strings
    /// and leaves the item list empty and the index 0 for the caller to fill.
    /// </summary>
    public class Data {
        public int m_index;                                // 場所情報
        /// <summary>
        /// When false, SetShelfLayout shows the category button with this shelf's category icon;
        /// when true, it hides the button.
        /// </summary>
        public bool m_isDeploy;                            // 配置フラグ
        public string m_category;                          // カテゴリ
        public string m_badgeName;                         // 名前表示用データ
        public string m_badgeType;                         // バッチタイプ
        public string m_labelName;                         // ラベル用データ
        public string m_labelType;                         // ラベルタイプ
        public string m_shelfType;                         // 棚のタイプ
        public List<ShopItem.Data>m_itemDataList;          // 表示商品データ

        public Data()
        {}

        public Data(ShopLayoutModel layout) {
            m_index        = 0;
            m_category     = layout.Category;
            m_isDeploy     = layout.IsDeploy;
            // A name such as ab_cd is shown as ab and cd on two lines.
            m_badgeName    = layout.Name.Replace("_" ,"\r\n"); // _を改行に変換する
            m_badgeType    = layout.BadgeType;
            m_labelName    = layout.LabelName;
            m_labelType    = layout.LabelType;
            m_shelfType    = layout.ShelfType;
            m_itemDataList = new List<ShopItem.Data>();
        }
    }




    private System.Action <int>              m_onTapItemCallBack;
    private System.Action <string>           m_onTapCategoryCallBack;

    /// <summary>
    /// Null shelfData deactivates the shelf and leaves pooled items as they were; non-null data
    /// must carry a non-null m_itemDataList, because its Count is read directly.
    /// </summary>
    public void CreateShelf( Data shelfData ,System.Action<int> onTapItemCallBack ,System.Action<string> onTapCategoryCallBack) {

        m_shopShelfData         = shelfData;
        m_onTapItemCallBack     = onTapItemCallBack;
        m_onTapCategoryCallBack = onTapCategoryCallBack;

        if( shelfData != null ) {
            var count = shelfData.m_itemDataList.Count;
            for( var i = 0; i < count; i++ ) {
                GameObject go;
                ShopItem shopItem;
                // Reuses the existing item at slot i. A destroyed or missing entry makes a new
                // instance, which takes slot i in the list.
                if (m_shopItemList.Count > i && m_shopItemList[i] != null)
                {
                    go = m_shopItemList[i].gameObject;
                    shopItem = m_shopItemList[i];
                }
                else
                {
                    go = UnityEngine.Object.Instantiate(m_shopItemPrefab);
                    shopItem = go.GetComponent<ShopItem>();
                    if (m_shopItemList.Count > i)
                        m_shopItemList[i] = shopItem;
                    else
                        m_shopItemList.Add(shopItem);
                }
                // Reused items are reparented too, and localScale is then reset to one so that
                // each item shows at unit scale under the shelf.
                go.transform.parent        = transform;

                // The box item is centred at the origin rather than placed at its slot along the
                // row.
                if(shelfData.m_itemDataList[i].m_itemId == (int)ItemList.BOXITEM)
                    go.transform.localPosition = new Vector3( 0 ,0 ,0 ); // 所持アイテム(倉庫)
                else
                    go.transform.localPosition = new Vector3( BASE_POSITION_LEFT_ALIGMENT + DICETANCE_LEFT_ALIGMENT *i ,0 ,-0.5f );

                go.transform.localScale    = Vector3.one;
                // Show comes before SetItem, and SetItem receives OnTappedShopItem so that taps on
                // this item reach m_onTapItemCallBack.
                shopItem.Show();
                shopItem.SetItem( shelfData.m_itemDataList[i] ,OnTappedShopItem );
            }
            // A pool of 5 refilled with 3 items hides slots 3 and 4 but keeps them for a later,
            // larger fill.
            if( count < m_shopItemList.Count ) {
                for( var i = count; i < m_shopItemList.Count; ++i ) {
                    m_shopItemList[i].Hide();
                }
            }

            // Layout runs only after m_shopShelfData has been stored, because SetShelfLayout reads
            // the stored data rather than the argument.
            SetShelfLayout();

            gameObject.SetActive( true );
        }
        else {
            gameObject.SetActive( false );
        }
    }

    // 棚の枠をレイアウトさせる
    private void SetShelfLayout() {

        if( m_shopShelfData == null ) {
            return;
        }

        // 棚のレイアウトを切り替え
        var shelfType = m_shopShelfData.m_shelfType;
        // Matching compares each enum value's name with the data string, and the first equal entry
        // wins; if none matches, the frame keeps whatever border and color it had before.
        ShopShelfLayout.ShelfLayout shelfLayout = null;
        foreach (var model in m_shelfLayoutList)
        {
            if (model.m_shelfType.ToString().Equals(shelfType))
            {
                shelfLayout = model;
                break;
            }
        }
        if (shelfLayout != null)
        {
            m_ShelfSpriteBorder.SetBorder(shelfLayout.m_border , m_ShelfSpriteBorder.atlas);
            m_ShelfSpriteBorder.color = shelfLayout.m_color;
        }

        // バッチのレイアウトを決定 (見た目のタイプ)
        var badgeType                    = m_shopShelfData.m_badgeType;
        // The badge sprite is hidden when no badge type matches or when the badge name is empty,
        // and its images and colors change only when a layout matches.
        ShopShelfLayout.BadgeLayout clso = null;
        foreach (var model in m_badgeLayoutList)
        {
            if (model.m_badgeType.ToString().Equals(badgeType))
            {
                clso = model;
                break;
            }
        }
        if( clso != null )
        {
            // バッチのレイアウトを設定する
            SpriteUtility.SetSpriteFromName3(m_BadgeSprite, clso.m_badgeImageName, ItemMaterialType.Default);
            m_BadgeSprite.color = clso.m_badgeColor;
            SpriteUtility.SetSpriteFromName3(m_BadgeIconSprite, clso.m_badgeIconImageName, ItemMaterialType.Default);
            m_BadgeIconSprite.color = clso.m_badgeIconColor;
            m_BadgeIconSprite.scale = new Vector2(clso.m_badgeIconScale, clso.m_badgeIconScale);
            m_BadgeTextMeshHelper.SetColor(clso.m_textColor);

            // バッチの設定
            if ( !string.IsNullOrEmpty(m_shopShelfData.m_badgeName)) {
                // 名前を表示する
                m_BadgeSprite.gameObject.SetActive(true);
                m_BadgeTextMeshHelper.SetText( m_shopShelfData.m_badgeName );
            } else {
                // 名前を表示しない
                m_BadgeSprite.gameObject.SetActive(false);
            }
        } else {
            // 名前を表示しない
            m_BadgeSprite.gameObject.SetActive(false);
        }


        // ラベルを付ける
        var labelType = m_shopShelfData.m_labelType;
        ShopShelfLayout.LabelLayout llo = null;
        foreach (var model in m_labelLayoutList)
        {
            if (model.m_Type.ToString().Equals(labelType))
            {
                llo = model;
                break;
            }
        }
        // The label appears only when the type string is non-null, matches a layout, is not "NONE"
        // and the label name is non-empty; every other case hides it.
        if( labelType != null && llo != null && m_shopShelfData.m_labelType !="NONE" && !string.IsNullOrEmpty(m_shopShelfData.m_labelName)){
            m_LabelObject.SetActive(true);
            m_LabelTextMeshHelper.SetColor(llo.m_textColor);
            m_LabelTextMeshHelper.SetText( m_shopShelfData.m_labelName );
            m_LabelSpriteBorder.color = llo.m_color;
        } else {
            m_LabelObject.SetActive( false );
        }


        // configのカテゴリ表示オン
        if (!m_shopShelfData.m_isDeploy)
            m_categoryButton.SetSprite(m_shopShelfData.m_category);
        else
            m_categoryButton.Hide();
    }
    /// <summary>
    /// Calls Destroy on every pooled item, hidden ones included, then clears the data and destroys
    /// this shelf's GameObject.
    /// </summary>
    public void Destroy() {
        foreach( var shopItem in m_shopItemList ) {
            shopItem.Destroy();
        }
        m_shopShelfData = null;
        UnityEngine.Object.DestroyObject( gameObject );
    }
    /// <summary>
    /// Passed to each ShopItem through SetItem, and does nothing when no item callback was given.
    /// </summary>
    public void OnTappedShopItem(int itemId) {
        if(m_onTapItemCallBack!=null)
            m_onTapItemCallBack( itemId );
    }

    /// <summary>
    /// Reads m_shopShelfData.m_category, so it relies on CreateShelf having stored non-null data.
    /// </summary>
    public void CategoryButtonReleased() {
        
        if(m_onTapCategoryCallBack!=null)
            m_onTapCategoryCallBack( m_shopShelfData.m_category );
    }

    /// <summary>
    /// Searches the whole pool, including items hidden after a smaller refill, and returns the
    /// first match or null.
    /// </summary>
    public Transform FindItemTransformByItemId( int itemId ) {
        foreach( var item in m_shopItemList ) {
            if( itemId == item.ItemId ) {
                return item.transform;
            }
        }

        return null;
    }
}
