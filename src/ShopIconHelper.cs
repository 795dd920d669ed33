/*
 * Helpers that dress a shop item's icon: a scale for the main sprite, plus overlay sprite layers
 * drawn over or under it. ItemIconOptionCheck chooses a list of OptionIcon layers for each item
 * that has any and passes it to SetIconOptions. SetIconOptions fills a caller-owned pool of
 * exSprite slots in order and hides the slots left over. CalculateItemIconScale fits the sprite's
 * longer side to 160 units, or uses a fixed value for listed items. Each overlay copies the main
 * icon's scale when it is set up, so setting the main icon's scale before calling
 * ItemIconOptionCheck keeps the layers the same size as the icon.
 */
using System;
using UnityEngine;

public class ShopIconHelper : MonoBehaviour
{
	/// <summary>
	/// Pairs pool slot i with infos[i]. Slots with a matching entry are shown and set up; the other
	/// slots are hidden. Entries beyond the pool's length are ignored. Example: a pool of 3 slots
	/// and 2 infos shows slots 0 and 1 and hides slot 2. The pool is reused between items, so every
	/// slot is rewritten or hidden on each call.
	/// </summary>
	protected void SetIconOptions(exSprite[] itemIconOptions, exSprite itemIcon, params ShopIconHelper.OptionIcon[] infos)
	{
		int num = 0;
		foreach (exSprite exSprite in itemIconOptions)
		{
			if (num < infos.Length)
			{
				exSprite.gameObject.SetActive(true);
				// A slot may still hold an earlier item's texture. CancelLoad runs before the new
				// name is assigned, and LoadDynamicSprite runs after it, so the load uses the name
				// just set.
				exSprite.CancelLoad();
				SpriteUtility.SetSpriteFromName(exSprite, infos[num].textureName, ItemMaterialType.Default);
				exSprite.LoadDynamicSprite(DynamicAtlas.ResourceLoader.PRIORITY.NORMAL);
				// The tint comes from the layer's info. Most layers use the default white; the
				// ball-toss items pass a color.
				exSprite.color = infos[num].color;
				// Copies the main icon's current scale so the overlay lines up with it. A later
				// change to itemIcon.scale is not carried over to the overlays.
				exSprite.scale = itemIcon.scale;
				// Overwrites the whole local position, so x and y become 0. Each later slot moves
				// a further 0.1 along z, which keeps layers from sharing a depth. Example: a front
				// layer in slot 1 gets z = -1 - 0.1 = -1.1; a back layer in slot 0 gets z = 1.
				if (infos[num].isFront)
				{
					exSprite.transform.localPosition = Vector3.back + (Vector3.back * (float)num * 0.1f);
				}
				else
				{
					exSprite.transform.localPosition = Vector3.forward + (Vector3.forward * (float)num * 0.1f);
				}
			}
			else
			{
				exSprite.gameObject.SetActive(false);
			}
			num++;
		}
	}

	/// <summary>
	/// Maps an item to its overlay layers. Items not listed in the switch get every slot hidden.
	/// The super argument is read only for CANDLEGHOST, where it chooses the overlay's height.
	/// </summary>
	protected void ItemIconOptionCheck(exSprite[] itemOptions, exSprite iconTexture, ItemList item, UnityEngine.Object super)
	{
		switch (item)
		{
		// All four tire colors share one overlay texture; only the main icon differs.
		case ItemList.TIRERED:
		case ItemList.TIREYELLOW:
		case ItemList.TIREBLUE:
		case ItemList.TIREPINK:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("tire")
			});
			break;
		case ItemList.PINWHEELYELLOW:
		case ItemList.PINWHEELORANGE:
		case ItemList.PINWHEELRED:
		case ItemList.PINWHEELPINK:
		case ItemList.PINWHEELLIGHTPINK:
		case ItemList.PINWHEELPURPLE:
		case ItemList.PINWHEELBLUE:
		case ItemList.PINWHEELLIGHTBLUE:
		case ItemList.PINWHEELGREEN:
		case ItemList.PINWHEELWHITE:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("pinwheel_00", false)
			});
			break;
		case ItemList.BALLOONARCH:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("BaloonArch_02")
			});
			break;
		case ItemList.WOODHOUSE:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("WoodHouse_door_close")
			});
			break;
		case ItemList.STRAWHOUSE:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("StrawHouse_floor")
			});
			break;
		case ItemList.MUSHROOMHOUSE:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("mushHouse_Close")
			});
			break;
		case ItemList.BRICKHOUSE:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("house_brick_close")
			});
			break;
		case ItemList.CANDLEGHOST:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("campfire01")
			});
			// SetIconOptions has just placed slot 0 at (0, 0, -1). This case replaces that
			// position with a fixed x and y, where the y depends on the calling screen's type. It
			// also sets scale one in place of the copied icon scale. The code indexes slot 0
			// directly, so the pool must have at least one slot.
			if (super is ShopAkindo)
			{
				itemOptions[0].transform.localPosition = new Vector3(-12f, 80f, -0.01f);
			}
			else
			{
				itemOptions[0].transform.localPosition = new Vector3(-12f, 120f, -0.01f);
			}
			itemOptions[0].scale = Vector2.one;
			break;
		case ItemList.PARKFENCEPINK:
		case ItemList.PARKFENCERED:
		case ItemList.PARKFENCEPURPLE:
		case ItemList.PARKFENCEBLUE:
		case ItemList.PARKFENCEGREEN:
		case ItemList.PARKFENCEWHITE:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("parkfence_04")
			});
			break;
		case ItemList.HALLOWEENGAZEBO:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("gazebo_halloween_02")
			});
			break;
		case ItemList.HALLOWEENHOUSE:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("HALLOWEENHOUSE_Close")
			});
			break;
		case ItemList.HALLOWEENHOUSE2:
			// Two layers fill slots 0 and 1. Both are front layers, at z -1 and -1.1.
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("house_pumpkin_door_close"),
				new ShopIconHelper.OptionIcon("house_pumpkin_window_on")
			});
			break;
		case ItemList.EUROPEANHOUSE:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("european_house_door_close")
			});
			break;
		case ItemList.CASTLE:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("castle_door_close")
			});
			break;
		// The four ball-toss colors reuse one texture. Each tints it with a different entry, index
		// 0 to 3, of the shared BALLTOSSGAMECOLOR array.
		case ItemList.BALLTOSSGAMEWHITE:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("tamaire_front", GameController.sInstance.BALLTOSSGAMECOLOR[0])
			});
			break;
		case ItemList.BALLTOSSGAMERED:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("tamaire_front", GameController.sInstance.BALLTOSSGAMECOLOR[1])
			});
			break;
		case ItemList.BALLTOSSGAMEYELLOW:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("tamaire_front", GameController.sInstance.BALLTOSSGAMECOLOR[2])
			});
			break;
		case ItemList.BALLTOSSGAMEBLUE:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("tamaire_front", GameController.sInstance.BALLTOSSGAMECOLOR[3])
			});
			break;
		case ItemList.MUSHROOMHOUSEAUTUMN:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("mushhouse_autumn_close")
			});
			break;
		case ItemList.REDLEAVESPOND:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("REDLEAVESPOND02")
			});
			// Overrides the copied icon scale with 0.8. CalculateItemIconScale also returns 0.8
			// for this item.
			itemOptions[0].scale = new Vector2(0.8f, 0.8f);
			break;
		case ItemList.GRAMOPHONE:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("gramophone_02")
			});
			break;
		case ItemList.PUMPKINWAGON:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("carriage_pumpkin1_doorClo")
			});
			break;
		case ItemList.STUFFEDNYANKOPINK:
			// The doll body goes in slot 0 and the colored ribbon in slot 1. Only the ribbon
			// texture differs between the three colors.
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("nyankoDollFront"),
				new ShopIconHelper.OptionIcon("nyankoDollRibbonPink")
			});
			break;
		case ItemList.STUFFEDNYANKOBLUE:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("nyankoDollFront"),
				new ShopIconHelper.OptionIcon("nyankoDollRibbonBlue")
			});
			break;
		case ItemList.STUFFEDNYANKOPURPLE:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("nyankoDollFront"),
				new ShopIconHelper.OptionIcon("nyankoDollRibbonPurple")
			});
			break;
		case ItemList.TORII:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("torii1")
			});
			break;
		case ItemList.SPA:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("spa_front")
			});
			break;
		case ItemList.HINOKIBATH:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("hinokibath_front")
			});
			break;
		case ItemList.SNOWMAN2:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("SNOWMAN2_base", false)
			});
			break;
		case ItemList.SNOWHARE:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("snowwhare_front")
			});
			break;
		case ItemList.CHRISTMASWREATHARCH:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("arch_wreath_02")
			});
			break;
		case ItemList.NYANKOMODELHOUSE:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("house_neko_door_close")
			});
			break;
		case ItemList.SWEETSHOUSE:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("house_sweets2_door_close")
			});
			break;
		case ItemList.SNOOPYSNOWMANBLUE:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("SNOOPYSNOWMAN_blue")
			});
			break;
		case ItemList.SNOOPYSNOWMANPURPLE:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("SNOOPYSNOWMAN_PURPLE")
			});
			break;
		case ItemList.SNOOPYSNOWMANPINK:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("SNOOPYSNOWMAN_pink")
			});
			break;
		case ItemList.EASTEREGGHOUSE:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("house_egg_door_close")
			});
			break;
		case ItemList.EASTEREGGINTHEBAG:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("easter_basket_mask")
			});
			break;
		case ItemList.EASTEREGGARCH:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("arch_easter_01")
			});
			break;
		case ItemList.FLOWERARCH:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("arch_handmaid_flower_02")
			});
			break;
		case ItemList.FLOWERHOUSE:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("flower_house_door_close")
			});
			break;
		case ItemList.SCHOOLBLACKBOARD:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("platform")
			});
			break;
		case ItemList.SCHOOLFLAGPOLE:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("flag_top1")
			});
			break;
		case ItemList.SCHOOLPIPECHAIRBACK:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("school_pipe_chair_back_01")
			});
			break;
		case ItemList.WEDDINGCHAIRBACK:
			this.SetIconOptions(itemOptions, iconTexture, new ShopIconHelper.OptionIcon[]
			{
				new ShopIconHelper.OptionIcon("WEDDINGCHAIRBACK_back01")
			});
			break;
		// No overlay for this item, so every slot in the pool is hidden.
		default:
			foreach (exSprite exSprite in itemOptions)
			{
				exSprite.gameObject.SetActive(false);
			}
			break;
		}
	}

	/// <summary>
	/// Returns the scale to use for the main icon. It resets the sprite's offset first, because the
	/// last three cases set an offset and a reused sprite would otherwise keep the previous item's
	/// value.
	/// </summary>
	protected Vector2 CalculateItemIconScale(ItemList item, exSprite itemIcon)
	{
		Vector2 result = Vector2.one * 2f;
		itemIcon.offset = Vector2.zero;
		itemIcon.useTextureOffset = true;
		float num = 0f;
		float num2 = 0f;
		// Takes the larger of width and height. When they are equal, width is used, which gives
		// the same value.
		if (itemIcon.width - itemIcon.height < 0f)
		{
			num = itemIcon.height;
		}
		else
		{
			num = itemIcon.width;
		}
		// A zero-sized sprite would divide by zero below. Using 1 gives a scale of 160 instead.
		if (num == 0f)
		{
			num = 1f;
		}
		// Fits the longer side to 160 units. Example: width 80 and height 40 give 160 / 80 = 2;
		// width 50 and height 200 give 0.8.
		num2 = 160f / num;
		result = new Vector2(num2, num2);
		// For the items listed below, a fixed scale replaces the size-based one, whatever the
		// sprite's dimensions.
		switch (item)
		{
		case ItemList.REDLEAVESPOND:
		case ItemList.MAIDENHAIRTREE:
		case ItemList.HUMANLOOKINGTREE:
		case ItemList.REDLEAVES2:
		case ItemList.MACARONTOWER:
		case ItemList.CASTLE:
		case ItemList.EASTERSTAGE:
			result = new Vector2(0.8f, 0.8f);
			break;
		case ItemList.NEWYEAR16KITE:
		case ItemList.NEWYEAR16SHRINE:
		case ItemList.WATERSIDEHOUSERED:
		case ItemList.HOTSPRINGSINN:
		case ItemList.CIRCUSFENCE:
		case ItemList.TOYBLOCKFENCE:
		case ItemList.TOYBLOCKCHAIR:
		case ItemList.MUSHROOMSEAT:
		case ItemList.MUSHROOMTABLE:
		case ItemList.MUSHROOM:
		case ItemList.MORTARANDMALLET:
		case ItemList.SUNFLOWERCHAIR:
		case ItemList.WATERMELONSEAT:
		case ItemList.MINISTAGE:
		case ItemList.WATERSIDEHOUSEYELLOW:
		case ItemList.WATERSIDEHOUSEBLUE:
		case ItemList.COFFEECUP:
		case ItemList.HALLOWEENCASTLE:
		case ItemList.ORANGESTOOL:
		case ItemList.FESLOGHOUSE:
			result = new Vector2(1.5f, 1.5f);
			break;
		case ItemList.NEWYEAR16DHARMA:
		case ItemList.NEWYEAR16TOP:
		case ItemList.NEWYEAR16MONKEY:
		case ItemList.NEWYEAR16PINEDECOHOUSE:
		case ItemList.HOTSPRINGSFENCE:
		case ItemList.HOTSPRINGSREFRIGERATOR:
		case ItemList.CIRCUSTENTMINI:
		case ItemList.TOYAIRTUNNEL:
		case ItemList.TOYBLOCKTABLE:
		case ItemList.TRAINRETRO:
		case ItemList.TRAINLOCOMOTIVE:
		case ItemList.BICYCLE2015:
		case ItemList.TRAINRETROSECOND:
		case ItemList.TRAINLOCOMOTIVESECOND:
		case ItemList.FRUITSMELONTABLE:
		case ItemList.HALLOWEEN15CHAIR:
		case ItemList.GHOSTHAMMOCK:
		case ItemList.FULLMOONBENCH:
		case ItemList.SPORTSPLATFORM:
		case ItemList.WHITEGHOST:
		case ItemList.CLOVERTILE:
		case ItemList.TOUROU2:
		case ItemList.STARFISH:
		case ItemList.FROGSLIDE:
		case ItemList.BIGPOND:
			result = new Vector2(1.4f, 1.4f);
			break;
		case ItemList.HOTSPRINGSBARRELBATH:
		case ItemList.FRUITSMELONCHAIR:
		case ItemList.MOSQUITOCOIL:
		case ItemList.HALLOWEEN15PUMPKINCUSHION:
		case ItemList.DEPTSPRINGPANDA:
		case ItemList.DEPTSPRINGNYANKO:
		case ItemList.SPORTSTOBIBAKO:
		case ItemList.SNOOPYSPRING:
		case ItemList.FOOTBALLBLUE:
		case ItemList.FOOTBALLYELLOW:
			result = new Vector2(1.3f, 1.3f);
			break;
		case ItemList.NYANKORIDE:
		case ItemList.PKIDSGACHADOLL:
		case ItemList.PKIDSMUKKUDOLL:
		case ItemList.HALLOWEEN15HOUSE3:
		case ItemList.ABOLISHEDSCHOOL:
		case ItemList.CHRISTMASCLOCKTOWER:
		case ItemList.ICECASTLE:
		case ItemList.SPORTSTRACK:
			result = new Vector2(1.6f, 1.6f);
			break;
		case ItemList.NYANKOPOT:
		case ItemList.CIRCUSCUSHION:
		case ItemList.BALLOONWAGON:
		case ItemList.PKIDSGACHATRAMPOLINE:
		case ItemList.PKIDSMUKKUTRAMPOLINE:
		case ItemList.ROCKSTARDECO:
		case ItemList.HOSSHI:
		case ItemList.WILLOWTREE:
		case ItemList.TAKOYAKICUSHION:
		case ItemList.CHICKEN:
		case ItemList.PUBCHAIR:
		case ItemList.HINADAIKOCHAIR:
		case ItemList.WEDDINGCAKE2:
		case ItemList.STARFESTILE:
			result = new Vector2(1.2f, 1.2f);
			break;
		// Same value as the group above, set in a separate case.
		case ItemList.HUGEPOOL:
			result = new Vector2(1.2f, 1.2f);
			break;
		case ItemList.HUGEMAZE:
		case ItemList.NEWYEAR16SEVENNYANKO:
		case ItemList.NEWYEAR16SHRINEUPLAND:
		case ItemList.WATERSIDEVIKING:
		case ItemList.GOLDENPAVILION:
		case ItemList.HOTSPRINGSYUYA:
		case ItemList.CIRCUSTENT:
		case ItemList.CIRCUSHOUSELOUD:
		case ItemList.CIRCUSTRAPEZE:
		case ItemList.CIRCUSSTAGE:
		case ItemList.CIRCUSTIGHTROPE:
		case ItemList.REDLEAVESSWING:
		case ItemList.PKIDSGACHAHOUSE:
		case ItemList.PKIDSMUKKUHOUSE:
		case ItemList.PKIDSSWING:
		case ItemList.XMAS2015SKATINGRINK:
		case ItemList.ALICEHEARTCASTLE:
		case ItemList.SHISHIODOSHI:
		case ItemList.FRUITSTREEHOUSE:
		case ItemList.FRUITSTREESWING:
		case ItemList.FRUITSBANANASLIDE:
		case ItemList.ROLLERCOASTER:
		case ItemList.WEDDINGCHAIRBACK:
		case ItemList.SPORTSAUDITORIUM:
		case ItemList.ENDAISPARKLER:
		case ItemList.TURRET3:
		case ItemList.SHAVEDICEMACHINE:
		case ItemList.BIGROCKSTARDECO:
		case ItemList.SWEETSCASTLE:
		case ItemList.HORSETILE:
		case ItemList.HYDRANGEATEMPLE:
		case ItemList.GHOSTPOND:
		case ItemList.XMAS2015CHURCH:
		case ItemList.XMAS2015GLITTERCASTLE:
		case ItemList.SHELL:
		case ItemList.CLOCKTOWER:
		case ItemList.SCHOOLCHAIRBACK:
		case ItemList.FLOAT:
		case ItemList.SPIRALSLIDE:
		case ItemList.WINTER15SNOWBALLFIGHT:
		case ItemList.DONUTSHOP:
		case ItemList.CREPESHOP:
			result = new Vector2(1.8f, 1.8f);
			break;
		case ItemList.XMAS2015BIGCHURCH:
		case ItemList.NEWYEAR16BATTLEDORE:
		case ItemList.WATERSIDEWAERFALL:
		case ItemList.HOTSPRINGSFUJI:
		case ItemList.CIRCUSARCH:
		case ItemList.TOYBALLOONTREE:
		case ItemList.TOYBLOCKHOUSE:
		case ItemList.FRUITSCHERRYHOUSE:
		case ItemList.WATERMELONBUST:
		case ItemList.HALLOWEEN15HOUSE1:
		case ItemList.HALLOWEEN15HOUSE2:
		case ItemList.HALLOWEEN15CLOCK:
		case ItemList.MAIDENHAIRCUSSION:
		case ItemList.WHITECHRISTMASTREE:
		case ItemList.SCHOOLPIPECHAIRBACK:
		case ItemList.AUTAMNHUGEMAIDENHAIRTREE:
		case ItemList.AUTAMNHUGEREDLEAVES:
		case ItemList.ILLUMINATIONCHRISTMASTREE:
		case ItemList.CHRISTMASPRESENTBOX:
		case ItemList.SNOOPYFOUNTAIN:
		case ItemList.HALLOWEEN15STAGE:
			result = new Vector2(1.7f, 1.7f);
			break;
		case ItemList.WATERSIDEHIGHTOWER:
		case ItemList.WEDDINGPLACE:
		case ItemList.SNOWCASTLE2:
		case ItemList.FROGPOND:
		case ItemList.CUSHIONSAKURAMOCHI:
		case ItemList.TURRET:
		case ItemList.CINDERELLACASTLE:
		case ItemList.FIVESTORIEDPAGODA:
		case ItemList.TANGLEDHOUSE:
		case ItemList.STARFESCASTLE:
		case ItemList.RAMENSHOP:
			result = new Vector2(2.2f, 2.2f);
			break;
		case ItemList.HOTSPRINGSOPENAIRBATH:
		case ItemList.PKIDSCHALLENGE:
		case ItemList.PKIDSGACHABALLOON:
		case ItemList.PKIDSMUKKUBALLOON:
		case ItemList.XMAS2015HUGETREE:
		case ItemList.MERRYGOROUND:
		case ItemList.FERRIS:
		case ItemList.TIRERED:
		case ItemList.TIREYELLOW:
		case ItemList.TIREBLUE:
		case ItemList.TIREPINK:
		case ItemList.PINWHEELYELLOW:
		case ItemList.PINWHEELORANGE:
		case ItemList.PINWHEELRED:
		case ItemList.PINWHEELPINK:
		case ItemList.PINWHEELLIGHTPINK:
		case ItemList.PINWHEELPURPLE:
		case ItemList.PINWHEELBLUE:
		case ItemList.PINWHEELLIGHTBLUE:
		case ItemList.PINWHEELGREEN:
		case ItemList.PINWHEELWHITE:
		case ItemList.WATERSLIDESPIRAL:
		case ItemList.WATERSLIDESTRAIGHT:
		case ItemList.HALLOWEEN15CASTLE1:
		case ItemList.DEPTFERRIS:
		case ItemList.DEPTMERRYGOROUND:
		case ItemList.CASTLEPLAYEQUIP2:
		case ItemList.WEDDINGGLASSTOWER:
		case ItemList.HYDRANGEAPOND:
		case ItemList.SNOOPYDOGHOUSE:
		case ItemList.SNOOPYSWING:
		case ItemList.SALARDEUYUNI:
		case ItemList.MERRYGOROUNDCHRISTMAS:
		case ItemList.NORTHEUROHOUSE1:
		case ItemList.TEMARI:
		case ItemList.BIGUMBRELLA:
		case ItemList.WATERCOASTER:
			result = new Vector2(2f, 2f);
			break;
		case ItemList.GOLDFISHSCOOPING:
			result = new Vector2(1.9f, 1.9f);
			break;
		case ItemList.TOYBLOCKTREE:
		case ItemList.WATERPARK:
			result = new Vector2(1.1f, 1.1f);
			break;
		case ItemList.CATSHOP2_RED:
		case ItemList.CATSHOP2_BLUE:
		case ItemList.CATSHOP2_GREEN:
		case ItemList.CATSHOP2_PINK:
		case ItemList.AX10:
		case ItemList.PICKAX10:
			result = new Vector2(2.5f, 2.5f);
			break;
		// The smallest fixed scale in the list.
		case ItemList.HUGETREE:
			result = new Vector2(0.47f, 0.47f);
			break;
		case ItemList.MIKOSHI:
		case ItemList.APPLECUSHION:
		case ItemList.NORTHEUROPICNICSEAT:
		case ItemList.LOVEOBJET:
		case ItemList.PLAYHOUSESHEET:
		case ItemList.FUNASSYISHEET:
			result = new Vector2(1f, 1f);
			break;
		// The negative x component flips the icon horizontally at size 1.5.
		case ItemList.HINADOLL:
			result = new Vector2(-1.5f, 1.5f);
			break;
		// These three cases change the sprite directly and leave the result at the size-based
		// value. Their offsets replace the zero set at the top of the method.
		case ItemList.TRAINLINETILETURN:
			itemIcon.scale = new Vector2(1.7f, 1.7f);
			itemIcon.offset = new Vector2(-20f, 0f);
			break;
		case ItemList.DEATHCANDLE2015:
			itemIcon.offset = new Vector2(0f, 30f);
			break;
		case ItemList.SOUPSHOP:
			itemIcon.scale = new Vector2(1.7f, 1.7f);
			itemIcon.offset = new Vector2(0f, 8f);
			break;
		}
		return result;
	}

	/// <summary>
	/// Hides every slot, the same as the default case of ItemIconOptionCheck, but without choosing
	/// by item.
	/// </summary>
	protected void HideIconOption(exSprite[] itemOptions)
	{
		foreach (exSprite exSprite in itemOptions)
		{
			exSprite.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// One overlay layer: a texture name, whether it goes on the front (negative z) side, and a
	/// tint. Each constructor sets the name and at most one of the other two fields. A back-side
	/// tinted layer would need its fields set after construction.
	/// </summary>
	protected class OptionIcon
	{
		public string textureName;

		/// <summary>
		/// Defaults to the front side, so only layers that must sit behind the icon pass false.
		/// </summary>
		public bool isFront = true;

		/// <summary>
		/// White leaves the texture's own colors as they are.
		/// </summary>
		public Color color = Color.white;

		public OptionIcon(string textureName)
		{
			this.textureName = textureName;
		}

		public OptionIcon(string textureName, bool isFront)
		{
			this.textureName = textureName;
			this.isFront = isFront;
		}

		public OptionIcon(string textureName, Color color)
		{
			this.textureName = textureName;
			this.color = color;
		}
	}
}
