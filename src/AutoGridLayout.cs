using UnityEngine;
using UnityEngine.UI;

#if UNITY_EDITOR
using UnityEditor;
#endif

  /// <summary>
  /// 网格布局组自动子项数量布局
  /// </summary>
  [ExecuteInEditMode]
  [AddComponentMenu("Layout/Auto Grid Layout Group", 152)]
  public class AutoGridLayout : GridLayoutGroup
	{
    #region Public Variables

    /// <summary>
    /// 列
    /// </summary>
    [SerializeField]
    private bool m_IsColumn;
    /// <summary>
    /// 列
    /// </summary>
    [SerializeField]
    private int m_Column = 1;

    /// <summary>
    /// 行
    /// </summary>
    [SerializeField]
    private int m_Row = 1;
    #endregion

    #region Public Functions
    /// <summary>
    /// 设置横向值
    /// </summary>
    public override void CalculateLayoutInputHorizontal()
    {
      base.CalculateLayoutInputHorizontal();


      float cloumnLenth = -1;
      float rowLenth = -1;

      if (m_IsColumn)
      {
        cloumnLenth = m_Column;
        if (cloumnLenth <= 0f)
        {
          cloumnLenth = 1;
        }
        rowLenth = Mathf.Max(1, Mathf.CeilToInt(transform.childCount / cloumnLenth));
      }
      else
      {

        rowLenth = m_Row;
        if (rowLenth <= 0f)
        {
          rowLenth = 1;
        }
        cloumnLenth = Mathf.Max(1, Mathf.CeilToInt(transform.childCount / rowLenth));
      }

      float height = rectTransform.rect.height - (rowLenth - 1) * spacing.y - (padding.top + padding.bottom);
      float width = rectTransform.rect.width - (cloumnLenth - 1) * spacing.x - (padding.right + padding.left);
      
      Vector2 cellSize = new Vector2(width / cloumnLenth, height / rowLenth);

      this.cellSize = cellSize;
    }
    #endregion

  }
