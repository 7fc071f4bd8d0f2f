/*
 * Drives a side menu that slides in with the main frame. Every frame, RePosZ moves the menu in x
 * and z in proportion to how far the frame has slid right, shows or hides the items, and enables
 * their colliders only when the menu is fully open. Taps are detected by raycasting from a
 * background camera: the item under the press is recorded on mouse down. Its action runs on mouse
 * up only if the same item is hit and the button was held no longer than two seconds. Actions are
 * chosen by the item's position in mSidebarMenus.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeftSideBarScript : MonoBehaviour
{
    private enum SideBarMenuType
    {
        Yixunzixun, //艺讯资讯
        Yijianfankuei, // 发表留言
        ClearCache, //清空缓存
        Fuwutiaokuan, // 服务条款
        AboutMe // 关于我们
    }
    /// <summary>
    /// Order matters here: positions 0 to 4 map to the SideBarMenuType values, and Update refers to
    /// items by index 0 to 4.
    /// </summary>
    public List<GameObject> mSidebarMenus;//左侧边栏所有菜单项
    public UISprite[] bgSprites;
    /// <summary>
    /// Seconds the primary button has been held; reset to zero on any frame when the button is up.
    /// </summary>
    private float dragHoldTime = 0f;
    public int groupID;
    public UILabel cacheSizeLabel;
    Camera effectCamera;
    Transform yxFrame_transform;
    Transform m_transform;
    BoxCollider[] boxColliders;

    /// <summary>
    /// Collider name (Item1 to Item5) hit by the latest press, or null.
    /// </summary>
    private string canToPage;
    /// <summary>
    /// True if the bar was fully open on the previous RePosZ call; this limits cache measuring to
    /// once per opening.
    /// </summary>
    private bool mShowLeftsidebar;
    // Use this for initialization
    void Start()
    {
        AllBoxcolliders();
        m_transform = transform;
        yxFrame_transform = (YXFrame.Instanse()).transform;
        // A GameObject named BackGroundEffectsCamera must exist when Start runs.
        effectCamera = GameObject.Find("BackGroundEffectsCamera").GetComponent<Camera>();
        // Every menu, the fifth (about) too, gets its click handler and collider.
        for (int i = 0; i < mSidebarMenus.Count; i++)
        {
            UIEventListener.Get(mSidebarMenus[i]).onClick = SideBarMenuClick;
        }
        gameObject.GetComponent<UIWidget>().height = Mathf.CeilToInt(FrameConst.screenHeight);
        AddMaskDrag();
    }
    /// <summary>
    ///得到左侧栏所有的碰撞器
    /// </summary>
    private void AllBoxcolliders()
    {
        // One slot per menu, in list order.
        boxColliders = new BoxCollider[mSidebarMenus.Count];
        for (int i = 0; i < mSidebarMenus.Count; i++)
        {
            boxColliders[i] = mSidebarMenus[i].GetComponent<BoxCollider>();
        }
    }
    /// <summary>
    /// 左侧栏点击
    /// </summary>
    /// <param name="menu"></param>
    private void SideBarMenuClick(GameObject menu)
    {
        // A menu that is not in the list gives -1, which matches no case, so nothing happens.
        int num = mSidebarMenus.IndexOf(menu); //得到索引值
        switch ((SideBarMenuType)num)
        {
            case SideBarMenuType.Yixunzixun:
                YXFrame.Instanse().ToPage("SelbevexZixun/SelbevexZixunList", null, true, true);
                break;
            case SideBarMenuType.Yijianfankuei:
                if (UserAccountInformation.isLogin)
                {
                    PageJump.ToPage("Mine/Feedback", null, true, true, true);
                }
                else
                {
                    // When the user is not logged in, a message shows first and the login page
                    // opens 0.2 seconds later through Invoke.
                    YXFrame.Instanse().ShowMsgBox("请先登录");
                    Invoke("LevelInvoking", 0.2f);
                }
                break;
            case SideBarMenuType.ClearCache:
                // Both the image cache and the share folder are cleared. The loading indicator
                // then shows for a fixed 0.6 seconds before ClearCacheFinished resets the size
                // label.
                string fullPath = Application.persistentDataPath + "/ImageCache";
                string fullPathShare = Application.persistentDataPath + "/Share";
                NativeStorage.ClearCache(fullPath);
                NativeStorage.ClearCache(fullPathShare);
              
                YXFrame.Instanse().ShowLoading("正在清除缓存", null, null, true);
                Invoke("ClearCacheFinished", 0.6f);
                break;
            case SideBarMenuType.Fuwutiaokuan:
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("title", "服务条款");
                PageJump.ToPage("Settings/Exceptions", dic, true, true, true);
              
            }
                break;
            case SideBarMenuType.AboutMe:
                PageJump.ToPage("Settings/AboutSelbeVex", null, true, true, true);
                break;
        }
    }

    private void ClearCacheFinished()
    {
        // The label is set to zero directly rather than measured again.
        cacheSizeLabel.text = "0.00M";
        YXFrame.Instanse().HideLoading();
        YXFrame.Instanse().ShowMsgBox("清除缓存完成");
    }
    void LevelInvoking()
    {
        ObletroTool.ShowLoginpage(null);
    }
   
    /// <summary>
    /// 防止点击左侧边栏右侧栏跟着滑动
    /// </summary>
    private void AddMaskDrag()
    {
        // Passing true includes inactive children, so every collider under the bar gets a
        // MaskDrag, not only those on the menu items.
        BoxCollider[] boxs = gameObject.GetComponentsInChildren<BoxCollider>(true);
        foreach (var item in boxs)
        {
            MaskDrag md = item.gameObject.AddComponent<MaskDrag>();
            md.isLeftSideBar= true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Release is handled before press in the same frame, so a release compares against the
        // item recorded on an earlier frame. Background highlights are cleared on every release,
        // even after a long hold.
        if (Input.GetMouseButtonUp(0))
        {
            for (int i = 0; i < bgSprites.Length; i++)
            {
                bgSprites[i].color = new Color32(255, 255, 255, 0);
            }
            // dragHoldTime is reset only later in this frame, so a hold of more than two seconds
            // counts as a drag and triggers nothing.
            if (dragHoldTime > 2.0f)
            {
                return;
            }
            Ray ray = effectCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // The action runs only when the release lands on the item that was pressed. For
            // example, pressing Item2 and releasing on Item3 does nothing.
            if (Physics.Raycast(ray, out hit))
            {
                switch (hit.collider.name)
                {
                    case "Item1":
                        if (canToPage == "Item1")
                        {
                            SideBarMenuClick(mSidebarMenus[0]);
                        }                  
                        break;
                    case "Item2":
                        if (canToPage == "Item2")
                        {
                            SideBarMenuClick(mSidebarMenus[1]);
                        }                     
                        break;
                    case "Item3":
                        if (canToPage == "Item3")
                        {
                            SideBarMenuClick(mSidebarMenus[2]);
                        }                     
                        break;
                    case "Item4":
                        if (canToPage == "Item4")
                        {
                            SideBarMenuClick(mSidebarMenus[3]);
                        }
                        break;
                    case "Item5":
                        if (canToPage == "Item5")
                        {
                            SideBarMenuClick(mSidebarMenus[4]);
                        }
                        break;
                }

            }

        }
        if (Input.GetMouseButtonDown(0))
        {
            // Cleared first, so a press outside every item cancels any pending tap.
            canToPage = null;
            Ray ray = effectCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                switch (hit.collider.name)
                {
                    case "Item1":
                        canToPage = "Item1";
                        break;
                    case "Item2":
                        canToPage = "Item2";
                        break;
                    case "Item3":
                        canToPage = "Item3";
                        break;
                    case "Item4":
                        canToPage = "Item4";
                        break;
                    case "Item5":
                        canToPage = "Item5";
                        break;
                }
                // A child named Bg on the collider hit, when present, must have a UISprite.
                Transform bgTransform = hit.collider.gameObject.transform.FindChild("Bg");
                if (bgTransform != null)
                {
                    bgTransform.GetComponent<UISprite>().color = new Color32(255, 255, 255, 178);
                }
            }
        }
        RePosZ();
        if (Input.GetMouseButton(0))
        {
            dragHoldTime += Time.deltaTime;
        }
        else
        {
            dragHoldTime = 0f;
        }
    }
    void RePosZ()
    {
        // Let ratio be frame x / pageMoveToRightX. At ratio 0 the bar sits at x -300, z 9000; at
        // ratio 1 it reaches x -140, z 7000; halfway gives x -220, z 8000.
        float z = 9000f - 2000f * (yxFrame_transform.localPosition.x / YXFrame.Instanse().pageMoveToRightX);
        float posX = -300f + 160f * (yxFrame_transform.localPosition.x / YXFrame.Instanse().pageMoveToRightX);
        m_transform.localPosition = new Vector3(posX, m_transform.localPosition.y, z);
        // Items are deactivated whenever the frame is at or left of its origin, which also keeps
        // them out of the raycasts in Update.
        if (yxFrame_transform.localPosition.x <= 0f)
        {
            for (int i = 0; i < mSidebarMenus.Count; i++)
            {
                mSidebarMenus[i].SetActive(false);
            }

        }
        else
        {
            for (int i = 0; i < mSidebarMenus.Count; i++)
            {
                mSidebarMenus[i].SetActive(true);
            }
        }

        // This is an exact float comparison: colliders are enabled only when the frame sits
        // exactly at pageMoveToRightX, which gives a z of exactly 7000.
        if (z == 7000f)
        {
            EnableCollider();
          
            // UpdateCacheSize runs before mShowLeftsidebar is set, so it measures only on the
            // first fully open frame.
            UpdateCacheSize();
            mShowLeftsidebar = true;

        }
        else
        {
            DesableCollider();
            mShowLeftsidebar = false;

        }
    }
    /// <summary>
    /// 使左侧栏碰撞器能有
    /// </summary>
    private void EnableCollider()
    {
        foreach (BoxCollider item in boxColliders)
        {         
            item.enabled = true;
        }
    }
    /// <summary>
    /// 使左侧栏碰撞器无效
    /// </summary>
    private void DesableCollider()
    {
        foreach (BoxCollider item in boxColliders)
        {
            item.enabled = false;
        }
    }

    /// <summary>
    /// The two folder sizes are summed and shown with two decimals; for example, 1.234 and 0.5 give
    /// 1.73M.
    /// </summary>
    private void UpdateCacheSize()
    {
        if (!mShowLeftsidebar)
        {
            P.LogGreen("call cachesize");
            string fullPath = Application.persistentDataPath + "/ImageCache";
            string fullPathShare = Application.persistentDataPath + "/Share";
            double num = 0;
            NativeStorage.GetCacheSize(fullPath, out num);
            double num1 = 0;
            NativeStorage.GetCacheSize(fullPathShare, out num1);
            double num2 = num + num1;
            cacheSizeLabel.text = string.Format("{0:F2}", num2) + "M";
        }
    }
}
