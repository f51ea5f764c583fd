using UnityEngine;

/// <summary>
/// The marker over the reel: the prize is the item of the reel element nearest to it.
/// </summary>
public class ItemIndicator : MonoBehaviour {
    public ItemData GetCurrentItemData() {
        float indicatorX = GetComponent<RectTransform>().anchoredPosition.x;
        ScrollViewPoolElement nearest = null;
        float nearestDistance = float.MaxValue;
        foreach (var element in transform.parent.GetComponentsInChildren<ScrollViewPoolElement>()) {
            float distance = System.Math.Abs(element.GetComponent<RectTransform>().anchoredPosition.x - indicatorX);
            if (distance < nearestDistance) {
                nearestDistance = distance;
                nearest = element;
            }
        }
        return nearest.GetComponent<ItemIcon>().itemData;
    }
}
