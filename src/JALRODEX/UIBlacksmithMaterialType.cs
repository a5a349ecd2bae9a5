/*
 * Fills the material slots of a blacksmith recipe and reports whether the player has enough
 * materials to create. SetMaterials walks the Materials slot objects in order, each paired with
 * the matching BlacksmithMaterial entry. For each slot it loads the material's item sprite into
 * the Image child, counts owned matches in the inventory list for that material type, and writes a
 * colored have/need text to the Count child through MarkupMaterialCount. It also writes each
 * material index into the slot's UIBlacksmithMaterialInfo and then shows this object. The returned
 * bool starts true and is cleared by any slot that fails its check.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace JALRODEX
{
	public class UIBlacksmithMaterialType : MonoBehaviour
	{
		public List<GameObject> Materials = new List<GameObject>();

		private List<UIBlacksmithPopup.BlacksmithMaterial> MatList = new List<UIBlacksmithPopup.BlacksmithMaterial>();

		/// <summary>
		/// White is used for the required total, green when the owned count reaches it, and red
		/// when it falls short.
		/// </summary>
		private static readonly Color32 TotalCountColor = new Color32(255, 255, 255, 255);
		private static readonly Color32 EnoughCountColor = new Color32(72, 255, 0, 255);
		private static readonly Color32 NotEnoughCountColor = new Color32(243, 2, 2, 255);

		private void MarkupMaterialCount(Text countText, int currentCount, int totalCount)
		{
			// E.g. 2 owned of 5 gives a red 2, then " / ", then a white 5; 5 of 5 gives a green 5.
			if(currentCount < totalCount)
			{
				countText.text = NotEnoughCountColor.GetColorMarkup(currentCount.ToString());
			}
			else
			{
				countText.text = EnoughCountColor.GetColorMarkup(currentCount.ToString());
			}

			countText.text = countText.text + " / " + TotalCountColor.GetColorMarkup(totalCount.ToString());
		}

		public bool SetMaterials(List<UIBlacksmithPopup.BlacksmithMaterial> list, bool isFree)
		{
			// Once false in the paid path, nothing sets it back to true; with isFree every branch
			// sets it true, so a free creation always returns true.
			bool IsCreateParticle = true;
			MatList = list;
			
			// The inventory lists are fetched once and then searched for each slot.
			List<Item> items = Items.Instance.GetItemList(ItemType.Weapon);
			List<Item> EquipmentItems = Items.Instance.GetItemList(ItemType.Armor);
			List<Item> accessoryItems = Items.Instance.GetItemList(ItemType.Accessory);
			List<Item> jewelItems = Items.Instance.GetItemList(ItemType.Jewel);
			List<Item> materialItems = Items.Instance.GetItemList(ItemType.Material);
			List<Item> reinforceItems = Items.Instance.GetItemList(ItemType.Reinforce);
			
			// list is indexed by slot position, so it needs at least as many entries as Materials.
			for(int index = 0 ; index < Materials.Count ; index++)
			{
				Materials[index].transform.FindChild("Image").GetComponent<Image>().sprite = 
					AssetBundleLoader.Instance.LoadSprite( Tables.Instance.GetItem(MatList[index].MaterialIndex).Path );
				Text MaterialCount = Materials[index].transform.FindChild("Count").GetComponent<Text>();

				switch((UIBlacksmith.FactorState)MatList[index].MaterialType)
				{
				case UIBlacksmith.FactorState.Weapon:
				{
					int count = 0;
					for(int i = 0; i < items.Count; i++)
					{
						// Equipment materials count only owned copies at level 30; each matching
						// entry adds one.
						if( items[i].Index == MatList[index].MaterialIndex && items[i].Level == 30)
							count++;
					}

					int haveCnt = count;
					int needCnt = MatList[index].MaterialAmount;

					if(isFree)
					{
						IsCreateParticle = true;
						// A free creation displays the requirement as 0, so the owned count is
						// always shown in green.
						needCnt = 0;
					}
					else
					{
						// Equipment blocks creation only when none are owned; the count is not
						// compared with the required amount here.
						if(count == 0)
						{
							IsCreateParticle = false;
						}
					}

					MarkupMaterialCount(MaterialCount, haveCnt, needCnt);
				}
				break;
				case UIBlacksmith.FactorState.Armor:
				{
					int count = 0;
					for(int i = 0; i < EquipmentItems.Count; i++)
					{
						if( EquipmentItems[i].Index == MatList[index].MaterialIndex && EquipmentItems[i].Level == 30)
							count++;
					}

					int haveCnt = count;
					int needCnt = MatList[index].MaterialAmount;
					
					if(isFree)
					{
						IsCreateParticle = true;
						needCnt = 0;
					}
					else
					{
						if(count == 0)
						{
							IsCreateParticle = false;
						}
					}

					MarkupMaterialCount(MaterialCount, haveCnt, needCnt);
				}
				break;
				case UIBlacksmith.FactorState.Accessory:
				{
					int count = 0;
					for(int i = 0; i < accessoryItems.Count; i++)
					{
						if( accessoryItems[i].Index == MatList[index].MaterialIndex && accessoryItems[i].Level == 30)
							count++;
					}

					int haveCnt = count;
					int needCnt = MatList[index].MaterialAmount;
					
					if(isFree)
					{
						IsCreateParticle = true;
						needCnt = 0;
					}
					else
					{
						if(count == 0)
						{
							IsCreateParticle = false;
						}
					}

					MarkupMaterialCount(MaterialCount, haveCnt, needCnt);
				}
				break;
				case UIBlacksmith.FactorState.Jewel:
				{
					int count = 0;
					for(int i = 0; i < jewelItems.Count; i++)
					{
						if( jewelItems[i].Index == MatList[index].MaterialIndex )
							count++;
					}

					int haveCnt = count;
					int needCnt = MatList[index].MaterialAmount;
					if( isFree )
					{
						IsCreateParticle = true;
						needCnt = 0;
					}
					else
					{
						// Jewels need at least the required amount, with no level condition.
						if( count < MatList[index].MaterialAmount )
						{
							IsCreateParticle = false;
						}
					}

					MarkupMaterialCount(MaterialCount, haveCnt, needCnt);
				}
				break;
				case UIBlacksmith.FactorState.Costume:
				{
					// Costume materials are counted across both the material list and the
					// reinforce list.
					int count = 0;
					for(int i = 0; i < materialItems.Count; i++)
					{
						if( materialItems[i].Index == MatList[index].MaterialIndex)
							count++;
					}
					
					for(int i = 0, size = reinforceItems.Count; i < size; i++)
					{
						if( reinforceItems[i].Index == MatList[index].MaterialIndex)
							count++;
					}
					
					int haveCnt = count;
					int needCnt = MatList[index].MaterialAmount;
					if( isFree )
					{
						IsCreateParticle = true;
						needCnt = 0;
					}
					else if( IsCreateParticle && count < MatList[index].MaterialAmount )
					{
						IsCreateParticle = false;
					}

					MarkupMaterialCount(MaterialCount, haveCnt, needCnt);
				}
				break;
				default:
				{
					// Any other type is counted the same way as a costume material.
					int count = 0;
					for(int i = 0; i < materialItems.Count; i++)
					{
						if( materialItems[i].Index == MatList[index].MaterialIndex)
							count++;
					}
					
					for(int i = 0, size = reinforceItems.Count; i < size; i++)
					{
						if( reinforceItems[i].Index == MatList[index].MaterialIndex)
							count++;
					}

					int haveCnt = count;
					int needCnt = MatList[index].MaterialAmount;
					if( isFree )
					{
						IsCreateParticle = true;
						needCnt = 0;
					}
					else if( IsCreateParticle && count < MatList[index].MaterialAmount )
					{
						IsCreateParticle = false;
					}

					MarkupMaterialCount(MaterialCount, haveCnt, needCnt);
				}
				break;
				}

				// Stored for readers of UIBlacksmithMaterialInfo, such as
				// UIBlacksmithDesc.Activate.
				Materials[index].GetComponent<UIBlacksmithMaterialInfo>().MaterialIndex = MatList[index].MaterialIndex;
			}

			gameObject.SetActive(true);

			return IsCreateParticle;
		}
	}
}
