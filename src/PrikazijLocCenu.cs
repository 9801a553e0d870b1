/*
 * Fills five price labels with the store's localized prices and passes each of five buy buttons to
 * the matching static Purchaser method.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrikazijLocCenu : MonoBehaviour {

    public Text text1, text2, text3, text4, text5;


	void Start ()
	{

        if (!Application.isEditor)
        {
            // OsveziCene reads the store controller that Purchaser.OnInitialized sets, so
            // initialization must have finished first; in the editor the labels keep their own
            // text.
            Purchaser.OsveziCene();

            text1.text = Purchaser.kProductIDConsumable_localPrice_1;
            text2.text = Purchaser.kProductIDConsumable_localPrice_2;
            text3.text = Purchaser.kProductIDConsumable_localPrice_3;
            text4.text = Purchaser.kProductIDConsumable_localPrice_4;
            text5.text = Purchaser.kProductIDConsumable_localPrice_5;
        }
    }


    public void BuyConsumable_1 ()
    {
        Purchaser.BuyConsumable_1();
    }

    public void BuyConsumable_2()
    {
        Purchaser.BuyConsumable_2();
    }

    public void BuyConsumable_3()
    {
        Purchaser.BuyConsumable_3();
    }

    public void BuyConsumable_4()
    {
        Purchaser.BuyConsumable_4();
    }

    public void BuyConsumable_5()
    {
        Purchaser.BuyConsumable_5();
    }
}
