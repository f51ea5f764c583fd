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


      float columnLength = -1;
      float rowLength = -1;

      if (m_IsColumn)
      {
        columnLength = m_Column;
        if (columnLength <= 0f)
        {
          columnLength = 1;
        }
        rowLength = Mathf.Max(1, Mathf.CeilToInt(transform.childCount / columnLength));
      }
      else
      {

        rowLength = m_Row;
        if (rowLength <= 0f)
        {
          rowLength = 1;
        }
        columnLength = Mathf.Max(1, Mathf.CeilToInt(transform.childCount / rowLength));
      }

      float height = rectTransform.rect.height - (rowLength - 1) * spacing.y - (padding.top + padding.bottom);
      float width = rectTransform.rect.width - (columnLength - 1) * spacing.x - (padding.right + padding.left);
      
      Vector2 cellSize = new Vector2(width / columnLength, height / rowLength);

      this.cellSize = cellSize;
    }
    #endregion

  }
