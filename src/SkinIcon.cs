/*
 * An inventory skin tile that can be toggled into a contract selection through ContractManager, or
 * sold for its price after a confirm alert.
 */
using UnityEngine;
using UnityEngine.UI;
public class SkinIcon : ItemIcon {
  ItemData m_data;
  public Text priceLabel;
  public Image selectedImage;
  Button btn;
  bool selected = false;
  void OnDisable(){
    ContractManager.EDeselectAll -= ContractManager_EDeselectAll;
  }
  void OnEnable(){
    // Listens for deselect-all only while enabled, so a disabled tile keeps its selected mark.
    ContractManager.EDeselectAll += ContractManager_EDeselectAll;
  }
  void ContractManager_EDeselectAll ()
  {
    if(selected){
      selected = false;
      selectedImage.enabled = false;
    }
  }
  public override void InitWithData (ItemData data)
  {
    base.InitWithData (data);
    m_data = data;
    priceLabel.text = "Sell for $" + data.skinPrice.ToString();
  }

  

  public void PressSkinBtn(){
    if(selected){
      ContractManager.Instance.DeselectItem(m_data);
      selected = false;
      selectedImage.enabled = false;
      
    } else{
      // The tile shows as selected only if the manager accepts the item.
      if(ContractManager.Instance.TrySelectItem(m_data)){
        //its seleected 
        selected = true;
        selectedImage.enabled = true;
      }

    }
  }

  public void SellSkin(){
    ZALVITIAAlertViewController.Instance.PresentAlertView((btn,idx)=>{
      // Index 1 is the "Sell" button; selling also adds to MoneyEarned, which can trigger a rank
      // upgrade.
      if(idx == 1){
        DataHolder.AddMoney(itemData.skinPrice);
        RankSystem.MoneyEarned += itemData.skinPrice;
        Inventory.RemoveLocalInventoryData(itemData.dataFullPath);
        Destroy(gameObject);
      }
    },"Are you sure want to sell \n\n" + m_data.weaponType.Replace("*",string.Empty) + "\n " + m_data.skinName + "\n\nfor $" + m_data.skinPrice.ToString() + " ?" ,2,"Selling Skin",new string[]{"Cancel","Sell"});
    
  }
}
