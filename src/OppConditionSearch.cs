/*
 * Builds a search page with a top-bar input, a three-part filter header and five sample result
 * cells filled from fixed data. OnOpen places each cell in gridContainer 235 px below the previous
 * one and makes its background open Chance_Content. Example then sets each cell's photo, name and
 * summary according to its position. OnTipClick opens the same content page with no arguments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 机构搜索页面
/// </summary>
public class OppConditionSearch : YXPage
{
    public GameObject orgSearchCell;
    public GameObject gridContainer;

    #region 重载
    public override void OnOpen(Dictionary<string, object> data = null)
    {
        this.AddTopBarChild("TopBtnBack");
        GameObject input = this.AddTopBarChild("TopInputSearch");
        // The input sits 52 px below the bar origin and the filter header 140 px below it.
        input.transform.localPosition = new Vector3(0, -52, 0);

        GameObject bg = this.AddTopBarChild("TopPopupCell");
        bg.transform.localPosition = new Vector3(0, -140, 0);

        // The header needs Left, Min and Right children, each with a Label that holds a UILabel.
        // FindChild returns null otherwise, and reading gameObject on that null then throws.
        GameObject go_left = bg.transform.FindChild("Left/Label").gameObject;
        go_left.GetComponent<UILabel>().text = "才艺分类";
        GameObject go_min = bg.transform.FindChild("Min/Label").gameObject;
        go_min.GetComponent<UILabel>().text = "地区分类";
        GameObject go_right = bg.transform.FindChild("Right/Label").gameObject;
        go_right.GetComponent<UILabel>().text = "排序";
        for (int i = 0; i < 5; i++)
        {
            // Each clone is parented under gridContainer and reset to unit scale so it keeps the
            // prefab's size.
            var cell = (GameObject)Instantiate(this.orgSearchCell, Vector3.zero, Quaternion.identity);
            cell.transform.parent = this.gridContainer.transform;
            cell.transform.localScale = Vector3.one;
            // Cells stack downward at x = -360; for example, cell 3 sits at y = -705.
            cell.transform.localPosition = new Vector3(-360, -1 * (i * 235), 0);

            GameObject cell_bg = cell.transform.FindChild("BG").gameObject;
            // Clicking a cell's BG opens Chance_Content through PageJumpOnClick.
            cell_bg.AddComponent<PageJumpOnClick>().path = "Chance/Chance_Content";

            this.Example(cell, i); //赋值
        }
    }

    #endregion

    /// <summary>
    /// Fills a cell with fixed sample content for positions 0 to 4. Any other index leaves the cell
    /// as cloned. Each case needs photo, Name and Summary children.
    /// </summary>
    private void Example(GameObject go, int index)
    {
        switch (index)
        {
            case 0:
            {
                GameObject Photo = go.transform.FindChild("photo").gameObject;
                UITexture photo = Photo.GetComponent<UITexture>();
                // Resources.Load returns null for a missing asset, and the as cast gives null for
                // a non-texture. In either case the photo's texture is set to null.
                Texture2D _photo = Resources.Load("Textures/tempData/机会搜索/数据-01") as Texture2D;
                photo.mainTexture = _photo;
                GameObject Name = go.transform.FindChild("Name").gameObject;
                Name.GetComponent<UILabel>().text = "星河学堂活动";
                GameObject Summary = go.transform.FindChild("Summary").gameObject;
                Summary.GetComponent<UILabel>().text =
                    "查理某机构某某机构，欢迎来某机构某某机构查理查理";
            }
                break;
            case 1:
            {
                GameObject Photo = go.transform.FindChild("photo").gameObject;
                UITexture photo = Photo.GetComponent<UITexture>();
                Texture2D _photo = Resources.Load("Textures/tempData/机会搜索/数据-02") as Texture2D;
                photo.mainTexture = _photo;
                GameObject Name = go.transform.FindChild("Name").gameObject;
                Name.GetComponent<UILabel>().text = "晨光学苑活动";
                GameObject Summary = go.transform.FindChild("Summary").gameObject;
                Summary.GetComponent<UILabel>().text =
                    "查理某机构某某机构，欢迎来某机构某某机构查理查理";
            }
                break;
            case 2:
            {
                GameObject Photo = go.transform.FindChild("photo").gameObject;
                UITexture photo = Photo.GetComponent<UITexture>();
                Texture2D _photo = Resources.Load("Textures/tempData/机会搜索/数据-03") as Texture2D;
                photo.mainTexture = _photo;
                GameObject Name = go.transform.FindChild("Name").gameObject;
                Name.GetComponent<UILabel>().text = "云帆书院活动";
                GameObject Summary = go.transform.FindChild("Summary").gameObject;
                Summary.GetComponent<UILabel>().text =
                    "查理某机构某某机构，欢迎来某机构某某机构查理查理";
            }
                break;
            case 3:
            {
                GameObject Photo = go.transform.FindChild("photo").gameObject;
                UITexture photo = Photo.GetComponent<UITexture>();
                Texture2D _photo = Resources.Load("Textures/tempData/机会搜索/数据-04") as Texture2D;
                photo.mainTexture = _photo;
                GameObject Name = go.transform.FindChild("Name").gameObject;
                Name.GetComponent<UILabel>().text = "远山画室活动";
                GameObject Summary = go.transform.FindChild("Summary").gameObject;
                Summary.GetComponent<UILabel>().text =
                    "查理某机构某某机构，欢迎来某机构某某机构查理查理";
            }
                break;
            case 4:
            {
                GameObject Photo = go.transform.FindChild("photo").gameObject;
                UITexture photo = Photo.GetComponent<UITexture>();
                // Position 4 loads its photo from a different Resources folder than the other
                // positions.
                Texture2D _photo = Resources.Load("Textures/tempData/机构搜索/数据03") as Texture2D;
                photo.mainTexture = _photo;
                GameObject Name = go.transform.FindChild("Name").gameObject;
                Name.GetComponent<UILabel>().text = "松石艺校活动";
                GameObject Summary = go.transform.FindChild("Summary").gameObject;
                Summary.GetComponent<UILabel>().text =
                    "查理某机构某某机构，欢迎来某机构某某机构查理查理";
            }
                break;
        }
    }

    //b. 机构Tip点击
    public void OnTipClick(GameObject go)
    {
        PageJump.ToPage("Chance/Chance_Content", null, false, true, false);
    }
}
