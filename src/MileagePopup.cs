 /*
  * Fills a gauge with the user's mileage as a fraction of 6000, moves a marker to the end of the
  * filled part, and shows the tier markers that the mileage has reached. ShowMileagePopup reads
  * UserInfo.Instance().mileage and hides every step, finger and back object. It then turns on the
  * objects for the highest tier reached and finally activates the popup. OnClickClose hides the
  * popup again.
  */
 using UnityEngine;
 using UnityEngine.UI;
 
 public class MileagePopup : MonoBehaviour
 {
     public GameObject go_fingerC;
     public GameObject go_fingerB;
     public GameObject go_fingerA;
     public GameObject go_fingerS;
 
     public GameObject go_backS;
 
     public GameObject go_stepC;
     public GameObject go_stepB;
     public GameObject go_stepA;
     public GameObject go_stepS;
     public Image img_gauge;
     public RectTransform rect_gauge;
     public RectTransform rect_point;
 
     public void ShowMileagePopup(){
         // Mileage that fills the gauge and reaches the top tier; the lower tiers start at 4500,
         // 3000 and 1500.
         int nMaxmileage = 6000;
         if(UserInfo.Instance().mileage == 0)
             img_gauge.fillAmount = 0;
         else
             img_gauge.fillAmount = (float)UserInfo.Instance().mileage / (float)(nMaxmileage);
         

         // Half the bar's width, so the marker moves from minus half to plus half around the bar's
         // centre.
         float f_gaugeX = rect_gauge.rect.width/2;
         print(" rect_gauge.position.x - " + rect_gauge.localPosition.x + ", " + UserInfo.Instance().mileage + ", " + img_gauge.fillAmount);
         // Lerp also clamps its fraction, so the marker stops at the bar's right end; rect
         // .center.x shifts by the gauge's pivot offset.
         rect_point.anchoredPosition = new Vector2(Mathf.Lerp(-f_gaugeX, f_gaugeX, img_gauge.fillAmount) + rect_gauge.rect.center.x, rect_point.anchoredPosition.y);
 
         // Everything is turned off first, so objects left on from an earlier, higher mileage are
         // hidden.
         go_stepC.SetActive(false);
         go_stepB.SetActive(false);
         go_stepA.SetActive(false);
         
         go_stepS.SetActive(false);
         go_fingerC.SetActive(false);
         go_fingerB.SetActive(false);
         go_fingerA.SetActive(false);
         go_fingerS.SetActive(false);
         go_backS.SetActive(false);
 
         // Tiers add up: each tier shows its own step and every lower step, but only one finger.
         // For example, a mileage of 3600 gives a fill of 0.6 and shows steps B and C with finger
         // B. Below 1500, nothing is shown.
         if(UserInfo.Instance().mileage >= nMaxmileage){
             go_stepS.SetActive(true);
             go_stepA.SetActive(true);
             go_stepB.SetActive(true);
             go_stepC.SetActive(true);
             
             go_fingerS.SetActive(true);
             go_backS.SetActive(true);
         }else if(UserInfo.Instance().mileage >= 4500){
             go_stepA.SetActive(true);
             go_stepB.SetActive(true);
             go_stepC.SetActive(true);
             go_fingerA.SetActive( true );
         }else if(UserInfo.Instance().mileage >= 3000){
             go_stepB.SetActive(true);
             go_stepC.SetActive(true);
             go_fingerB.SetActive( true );
         }else if(UserInfo.Instance().mileage >= 1500){
             go_stepC.SetActive(true);
             go_fingerC.SetActive( true );
         }
 
         gameObject.SetActive(true);
     }
 
     public void OnClickClose(){
         gameObject.SetActive(false);
     }
 }
