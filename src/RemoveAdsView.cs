/*
 * Switches between three panels, main, invites and remove-ads, keeping exactly one visible. Back
 * from a sub-panel returns to the main panel, and back from the main panel leaves the scene.
 * Sending invites hands a callback to the social manager that rewards credits only for enough
 * friends.
 */
using UnityEngine;
using SmartLocalization;

public class RemoveAdsView : MonoBehaviour
{

    public GameObject panelMain;
    public GameObject panelInvites;
    public GameObject panelRemoveAds;

    // Use this for initialization
    void Start()
    {
        panelMain.SetActive(true);
        panelInvites.SetActive(false);
        panelRemoveAds.SetActive(false);
        GoogleAnalyticsV4.getInstance().LogScreen("InviteFriends");
    }

    public void _onShowInviteMore()
    {
        panelMain.SetActive(false);
        panelInvites.SetActive(true);
        panelRemoveAds.SetActive(false);
    }

    public void _onShowRemoveAdsWindow()
    {
        panelMain.SetActive(false);
        panelInvites.SetActive(false);
        panelRemoveAds.SetActive(true);
    }

    public void _onBackButton()
    {
        if (panelMain.activeSelf)
        {
            // PlayerPrefs.GetInt returns 0 when the key is missing, so this then loads the build's
            // first scene.
            int previousLvl = PlayerPrefs.GetInt("previousLevel");
            Application.LoadLevel(previousLvl);
        }
        else
        {
            panelMain.SetActive(true);
            panelInvites.SetActive(false);
            panelRemoveAds.SetActive(false);
        }
    }

    public void _onSendInvites()
    {
        SocialManager.GetInstance().InviteFriends((int count) =>
        {
            // Fewer than five invited friends only shows an OK dialog; five or more pass the count
            // to the credits reward.
            if (count < 5)
            {
                ModalWindow.Show(LanguageManager.Instance.GetTextValue("Modal.NotEnoughFriends"), new ButtonInfo[] { new ButtonInfo("OK", () =>{}, -1) });
            }
            else
            {
                CreditsManager.instance.GiveForInvite(count);
            }
        });
    }

    public void SentInvitesCallback(string invitesSent)
    {
    }

    public void _onRemoveAdsPurchase()
    {
    }
}
