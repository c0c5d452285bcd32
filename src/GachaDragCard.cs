/*
 * Turns a face-down gacha card into a draggable reveal. After setGachaDragCard supplies the shared
 * GachaItem views, the ItemInfo and a callback, any pointer event can open the card. Dragging past
 * half the card's size, ending a drag, or clicking when no drag is under way all go through
 * successDrag, which plays the open effect, hides the card and fires the callback. High-tier items
 * also get an aura animation.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class GachaDragCard : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public delegate void onDragSuccessDelegate();

    /// <summary>
    /// Shared by every card instance: set when a drag begins, cleared once a drag crosses the
    /// success threshold.
    /// </summary>
    public static GameObject itemBeginDragged;

    private Vector3 startPosition;

    /// <summary>
    /// Offset from the pointer to the card, so the card keeps the point where it was grabbed
    /// instead of snapping its centre to the cursor.
    /// </summary>
    private Vector3 dragStartPosition;

    public onDragSuccessDelegate dragSuccessDelegate;

    [HideInInspector]
    public bool isDragSuccess;

    private GachaOpenPopup.GachaItem gachaItem;

    private ItemInfo itemInfo;

    private readonly float CARD_WIDTH = 170f;

    private readonly float CARD_HEIGHT = 255f;

    private readonly float CLICK_CHECK_LANGE = 3f;

    private bool isDrag;

    public enum CARD_ITEM_TYPE
    {
        ROD,
        FISH,
        TOOLBOX,
        MASTER,
        ETC
    }

    /// <summary>
    /// Resets the card to face-down, with the front hidden and the aura and open animators off. It
    /// must run before any pointer handler, since they all read gachaItem and itemInfo.
    /// </summary>
    public void setGachaDragCard(onDragSuccessDelegate dragSuccessDelegate, GachaOpenPopup.GachaItem gachaItem, ItemInfo itemInfo)
    {
        isDrag = false;
        this.gachaItem = gachaItem;
        this.itemInfo = itemInfo;
        SetOndragSuccessDelegate(dragSuccessDelegate);
        gachaItem.cardFront.SetActive(false);
        gachaItem.animatorAura.gameObject.SetActive(false);
        gachaItem.animatorOpen.enabled = false;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDrag = true;
        // Starts the aura only if it isn't already showing, so the aura animation does not restart
        // at each new drag.
        if (!gachaItem.animatorAura.gameObject.activeSelf)
        {
            checkRunAnimationAura();
        }

        itemBeginDragged = base.gameObject;
        startPosition = base.transform.position;
        dragStartPosition = startPosition - Input.mousePosition;
    }

    public void OnDrag(PointerEventData eventData)
    {
        base.transform.position = Input.mousePosition + dragStartPosition;
        if (isSuccessDrag())
        {
            successDrag();
            itemBeginDragged = null;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDrag = false;
        // Releasing opens the card even if it never reached the threshold.
        successDrag();
    }

    public bool isSuccessDrag()
    {
        float scaleX = (float)Display.main.systemWidth / 1280f;
        float scaleY = (float)Display.main.systemHeight / 720f;
        float distanceX = Math.Abs(startPosition.x - base.transform.position.x) * scaleX;
        float distanceY = Math.Abs(startPosition.y - base.transform.position.y) * scaleY;
        // Both sides carry the same scale factor, so this amounts to a raw offset beyond 85
        // horizontally or 127.5 vertically. For example, moving 90 units sideways succeeds, while
        // moving 80 units sideways and 100 units up does not.
        if (distanceX > CARD_WIDTH / 2f * scaleX || distanceY > CARD_HEIGHT / 2f * scaleY)
        {
            return true;
        }

        return false;
    }

    public void OnClick_CardOpen()
    {
        // A click that fires during a drag, or on an already opened card, is ignored.
        if (!isDrag && !isDragSuccess)
        {
            successDrag();
            checkRunAnimationAura();
        }
    }

    public void successDrag()
    {
        runAnimationEffect();
        base.gameObject.SetActive(false);
        isDragSuccess = true;
        if (dragSuccessDelegate != null)
        {
            dragSuccessDelegate();
        }

        // The item count badge's parent is shown only for a positive amount.
        if (itemInfo.item.amount > 0)
        {
            gachaItem.textItemCount.gameObject.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            gachaItem.textItemCount.gameObject.transform.parent.gameObject.SetActive(false);
        }
    }

    public void stopAnimation()
    {
        print("stopAnimation");
        gachaItem.animatorOpen.speed = 0f;
        gachaItem.animatorOpen.enabled = true;
        gachaItem.animatorOpen.Play("Card_Click_Effect", -1, 0f);
    }

    public void runAnimationEffect()
    {
        gachaItem.animatorOpen.speed = 1f;
        gachaItem.animatorOpen.enabled = true;
        gachaItem.animatorOpen.Play("Card_Click_Effect", -1, 0f);
        SoundManager.ins.PlaySoundShop("FX_UI_Card_Open");
    }

    public void checkRunAnimationAura()
    {
        // Battle fish are ranked by their fish tier and other items by itemTier. Both are compared
        // with the integer value of AURA_CARD_TIER.
        if (itemInfo.item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode())
        {
            if (itemInfo.item.battleFishInfo.getBattleFishTier() >= GachaOpenPopup.AURA_CARD_TIER.GetHashCode())
            {
                runAnimationAura();
            }
        }
        else if (itemInfo.item.itemTier >= GachaOpenPopup.AURA_CARD_TIER.GetHashCode())
        {
            runAnimationAura();
        }
    }

    public void runAnimationAura()
    {
        gachaItem.animatorAura.gameObject.SetActive(true);
        gachaItem.animatorAura.speed = 1f;
        gachaItem.animatorAura.enabled = true;
        gachaItem.animatorAura.Play("Card_Click_Effect", -1, 0f);
    }

    private void SetOndragSuccessDelegate(onDragSuccessDelegate dragSuccessDelegate)
    {
        this.dragSuccessDelegate = dragSuccessDelegate;
    }
}
