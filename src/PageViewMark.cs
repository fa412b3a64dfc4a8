/*
 * Builds one toggle per page as a page indicator and turns on the current page's toggle whenever
 * the page view reports a change. Toggles are cloned from a prefab into the toggle group, and
 * toggleList keeps them in page order so that a page index picks its toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PageViewMark : MonoBehaviour {

    public ToggleGroup toggleGroup;
    public Toggle togglePrefab;

	public PageView pageView;

    public int count=1;

    List<Toggle> toggleList = new List<Toggle>();

    void OnScrollPageChanged(int currentPageIndex)
    {
        // Negative indexes are ignored; any other index must be below the number of toggles in
        // toggleList.
        if (currentPageIndex >= 0)
        {
            toggleList[currentPageIndex].isOn = true;
        }
    }

    Toggle CreateToggle()
    {
        Toggle toggle = Instantiate(togglePrefab);
        toggle.gameObject.SetActive(true);

        toggle.transform.SetParent(toggleGroup.transform);
        toggle.transform.localScale = Vector3.one;
        toggle.transform.localPosition = Vector3.zero;

        return toggle;
    }

    public void ClearToggleAndData()
    {
        toggleList.Clear();

        int childCount = toggleGroup.transform.childCount;
        // Destruction starts at child 1, so the group's first child is kept; Destroy removes the
        // others at the end of the frame.
        for (int i = 1; i < childCount; i++)
        {
            Destroy(toggleGroup.transform.GetChild(i).gameObject);
        }
    }

    //根据数据加载内容
    public void CreateToggleAndData()
    {
        //创建toggle
        for (int i = 0; i < count; i++)
        {
            toggleList.Add(CreateToggle());
        }

        //页面改变时的回调
        pageView.OnPageChanged = OnScrollPageChanged;

        OnScrollPageChanged(0);
    }

    void Start()
    {
        for (int i = 0; i < count; i++)
        {
            toggleList.Add(CreateToggle());
        }

        //页面改变时的回调
        pageView.OnPageChanged = OnScrollPageChanged;

        OnScrollPageChanged(0);
    }

    void Update()
    { 
    }

}
