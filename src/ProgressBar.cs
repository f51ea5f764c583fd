/*
 * Sizes a bar image to a percentage of this object's width, which is captured in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class ProgressBar : MonoBehaviour
{

    public Image progressBarImage;
    public Text progressText;

    private float originalSize;

    private void Awake()
    {
        originalSize = transform.GetComponent<RectTransform>().rect.width;
    }

    public virtual void UpdateProgress(float progress)
    {
        progress = Mathf.Clamp(progress, 0, 100);
        // Progress is on a 0–100 scale: a width of 200 and progress of 37.5 give 75 and the label
        // "37.5%".
        var value = originalSize * (progress / 100); 

        if(progressText != null){
          progressText.text = String.Format("{0:0.0}%", progress);
        }

        progressBarImage.rectTransform.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal,value);

        
    }
}
