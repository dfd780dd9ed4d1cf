/*
 * Pops the quest panel open and closed with scale tweens and fills its three QuestUI rows from the
 * player's active quests. The Opened flag stops a second open, and it is cleared only once the
 * close tween has finished and deactivated the object.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class QuestOverviewDialog : MonoBehaviour
{
    public List<QuestUI> QuestUIElements;

    public bool Opened = false;
    
    public void Start()
    {
        //Set reference to this dialogue
        for (int i = 0; i < 3; i++)
        {
            QuestUIElements[i].Dialog = this;
        }
    }
    
    public void Open()
    {
        //Don't open if already open
        if (Opened)
            return;
        
        transform.localScale = new Vector3(0,0,0);
        transform.DOScale(1, 0.5f).SetEase(Ease.OutBounce);
        Opened = true;
        Refresh();
        
        Player.Current.AddSeenTutorial("mission_menu");
    }
    
    public void Refresh()
    {
        //Set quest UI values
        for (int i = 0; i < 3; i++)
        {
            QuestUIElements[i].SetQuest(Player.Current.GetPlayerData().ActiveQuests[i]);
        }
    }

    public void Close()
    {
        if (!Opened) 
            return;
        Sequence sequence = DOTween.Sequence();
        sequence.Append(transform.DOScale(0, 0.2f))
            .AppendCallback(Deactivate);
    }

    private void Deactivate()
    {
        Opened = false;
        gameObject.SetActive(false);
    }
}
