/*
 * Shows a category icon on a shelf, loading it through a dynamic atlas and keeping a default icon
 * visible until the load finishes. SetSprite resets the button and, when the sprite can be found,
 * moves the state to INIT_WAIT. Update then walks INIT_WAIT, LOADING, VISIBLE and READY over
 * successive frames. Hide cancels any load and returns the state to WAIT.
 */
using UnityEngine;

public class ShopShelfCategoryButton : MonoBehaviour {
    /// <summary>
    /// Appended to the category name, so NYANKO looks up NYANKO_sb.
    /// </summary>
    private readonly string IMAGE_NAME = "_sb";

    [SerializeField]
    private GameObject 	m_DefaultIcon;
    [SerializeField]
    private exSprite 	m_CategoryIcon;

    private Renderer 	m_CategoryIconRenderer;

    private STATE		m_State;
	
    public enum STATE {
        WAIT = 0,
        INIT_WAIT,
        LOADING,
        VISIBLE,
        READY,

        NUM,
    }

    private Renderer CategoryIconRenderer
    {
        get { return m_CategoryIconRenderer ?? (m_CategoryIconRenderer = m_CategoryIcon.GetComponent<Renderer>()); }
    }

    /// <summary>
    /// Update runs only while the object is active, so Hide, which deactivates it, also stops the
    /// state machine.
    /// </summary>
    void Update() {
        switch ( m_State )
        {
            case STATE.WAIT:
                break;
            case STATE.INIT_WAIT:
                SpriteLoad();
                m_State = STATE.LOADING;
                break;
            case STATE.LOADING:
                StateLoading();
                break;
            case STATE.VISIBLE:
                StateVisible();
                break;
            case STATE.READY:
                break;
        }
    }

    /// <summary>
    /// Each call starts from a clean state by cancelling any running load and showing the default
    /// icon, so a later call replaces an earlier unfinished one.
    /// </summary>
    public void SetSprite( string CategoryName ) {
        gameObject.SetActive( true );

        m_DefaultIcon.SetActive( true );
        CategoryIconRenderer.enabled = false;
        m_CategoryIcon.loadAsync = true;
        m_CategoryIcon.dynamicAtlasAutoLoad = false;
        m_CategoryIcon.CancelLoad();
        m_State = STATE.WAIT;
        
        // resources指定名が無い時はリソースへのアクセスを行わない
        if( m_CategoryIcon.atlas.GetIndexByName( CategoryName + IMAGE_NAME) >= 0 || ( !m_CategoryIcon.atlas.dynamic ) ) {
            // When neither condition holds, the state stays WAIT and only the default icon
            // is shown.
            SpriteUtility.SetSpriteFromName( m_CategoryIcon ,CategoryName + IMAGE_NAME, ItemMaterialType.Default);
            m_State = STATE.INIT_WAIT;
        }
    }

    private void SpriteLoad() {
        if( m_CategoryIcon != null ) {
            m_CategoryIcon.LoadDynamicSprite( DynamicAtlas.ResourceLoader.PRIORITY.NORMAL );
        }
    }

    /// <summary>
    /// Advances only when the load has finished and the blit is reported complete; otherwise it
    /// tries again on the next frame.
    /// </summary>
    private void StateLoading() {
        if( !IsLoading() ) {
            return;
        }
        if( !CheckBlitComplete() ) {
            return;
        }

        ApplyBlitComplete();
        m_State = STATE.VISIBLE;
    }

    /// <summary>
    /// Returns false while the icon is still loading and lowers its load priority on each such
    /// frame; returns true once the icon has loaded, or when it is null.
    /// </summary>
    private bool IsLoading() {
        bool isLoading = true;

        // 矩形スプライト(nullの場合も白なので処理)
        if( m_CategoryIcon != null ) {
            if( !m_CategoryIcon.IsLoadComplete() ) {
                m_CategoryIcon.SetDynamicSpritePriority( DynamicAtlas.ResourceLoader.PRIORITY.LOW );
                isLoading = false;
            }
        }

        return isLoading;
    }

    private bool CheckBlitComplete() {
        // 矩形スプライト(nullの場合も白なので処理)
        if( m_CategoryIcon != null ) {
            if( !DynamicAtlas.DynamicSpriteManager.NotifyBlitComplete( m_CategoryIcon ) ) {
                return false;
            }
        }

        return true;
    }

    private void ApplyBlitComplete() {
        // 矩形スプライト(nullの場合も白なので処理)
        if( m_CategoryIcon != null ) {
            m_CategoryIcon.UpdateDynamicAtlasMesh();
        }
    }

    /// <summary>
    /// Runs one frame after the mesh update and swaps the default icon for the loaded one.
    /// </summary>
    private void StateVisible() {
        CategoryIconRenderer.enabled = true;
        m_DefaultIcon.SetActive( false );
        m_State = STATE.READY;
    }

    public void Hide() {
        m_CategoryIcon.CancelLoad();
        CategoryIconRenderer.enabled = false;
        m_DefaultIcon.SetActive( false );
        gameObject.SetActive( false );
        m_State = STATE.WAIT;
    }
}
