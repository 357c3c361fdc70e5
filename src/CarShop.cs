/*
 * Car selection screen that shows one CarToBuy at a time from carList and lets the player buy
 * locked cars. Start makes the saved selected car visible and hides the rest. The next and
 * previous buttons move currentIndex within the list bounds, swap which car is active, refresh the
 * stat display and save the car as selected only if it is unlocked. ButtonUnlockClick spends saved
 * cash to unlock and select the current car, or opens BuyCashDialog with the shortfall. The cash
 * label is refreshed whenever BuyCashDialog raises UpdateCashDel while this component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CarShop : MonoBehaviour 
{
	public List<CarToBuy> carList;
	
	private int currentIndex;
	public Text textCurrentCash;
	private int currentCash;

	public Button buttonNextCar;
	public Button buttonPreviousCar;

	public GameObject objLock;

	public Text textPrice;

	[Header("Speed")]
	public Slider sliderSpeed;
	public Text textSpeed;

	[Header("Handling")]
	public Slider sliderHandling;
	public Text textHandling;

	[Header("Braking")]
	public Slider sliderBraking;
	public Text textBraking;

	public string carSelected = string.Empty;
	
	// Use this for initialization
	void Start () 
	{
		this.UpdateCash();

		carSelected = GameData.GetCharacterSelected();

		for(int i = 0; i < this.carList.Count; i++)
		{
			CarToBuy car = this.carList[i];

			if(car.carName == carSelected)
			{
				// If no car matches the saved name, currentIndex stays 0; every car was hidden in
				// the loop, so the line after it shows the first car.
				this.currentIndex = i;
			}
			else
			{
				car.gameObject.SetActive(false);
			}
		}

		this.carList[this.currentIndex].gameObject.SetActive(true);
		this.UpdateCarData();
	}
	
	void OnEnable()
	{
		BuyCashDialog.UpdateCashDel += UpdateCash;
	}
	
	void OnDisable()
	{
		BuyCashDialog.UpdateCashDel -= UpdateCash;
	}

	public void ButtonPreviousCar()
	{
		if(this.currentIndex > 0)
		{
			this.carList[this.currentIndex].gameObject.SetActive(false);

			this.currentIndex -= 1;

			this.carList[this.currentIndex].gameObject.SetActive(true);
			this.UpdateCarData();
			// Browsing onto a locked car leaves the previous selection saved, so the game never
			// starts with a car the player does not own.
			this.SetSeleceted();
		}
	}
	
	public void ButtonNextCar()
	{
		if(this.currentIndex < this.carList.Count - 1)
		{
			this.carList[this.currentIndex].gameObject.SetActive(false);
			
			this.currentIndex += 1;

			this.carList[this.currentIndex].gameObject.SetActive(true);
			this.UpdateCarData();
			this.SetSeleceted();
		}
	}
	
	public void ButtonUnlockClick()
	{
		// Example: with 1,200 cash and a price of 1,000 the car is unlocked and 200 remains; with
		// 800 cash the dialog is told 200 is needed.
		if(this.currentCash >= this.carList[this.currentIndex].price)
		{
			string carName = this.carList[this.currentIndex].carName;

			GameData.SetCarUnloked(carName);
			this.carList[this.currentIndex].unlocked = true;
			this.currentCash -= this.carList[this.currentIndex].price;
			GameData.SetCash(this.currentCash);
			// UpdateCash rereads the value just saved, so the label matches GameData.
			this.UpdateCash();

			this.objLock.SetActive(false);
			GameData.SetCharacterSelected(this.carList[this.currentIndex].carName);

			AnalyticsIntegration.instance.EventCarPurchased (carName);
		}
		else
		{
			int cashNeeded = this.carList[this.currentIndex].price - this.currentCash;

			BuyCashDialog.instance.OpenDialog(cashNeeded);
		}
	}

	private void SetSeleceted()
	{
		if(this.carList[this.currentIndex].unlocked)
		{
			GameData.SetCharacterSelected(this.carList[this.currentIndex].carName);
		}
	}

	private void UpdateCash()
	{
		this.currentCash = GameData.GetCash();
		this.textCurrentCash.text = this.currentCash.ToString();
	}

	private void UpdateCarData()
	{
		this.sliderSpeed.value = this.carList[this.currentIndex].speed;
		this.textSpeed.text = this.carList[this.currentIndex].speed.ToString();

		this.sliderHandling.value = this.carList[this.currentIndex].handling;
		// Handling and braking are scaled for the label only: a handling of 0.5 shows "5" and a
		// braking of 0.02 shows "20", while the sliders take the raw values.
		this.textHandling.text = (this.carList[this.currentIndex].handling * 10).ToString();

		this.sliderBraking.value = this.carList[this.currentIndex].braking;
		this.textBraking.text = (this.carList[this.currentIndex].braking * 1000).ToString();

		if(this.carList[this.currentIndex].unlocked)
		{
			this.objLock.SetActive(false);
		}
		else
		{
			this.objLock.SetActive(true);
			
			// The price text is only written for locked cars.
			this.textPrice.text = this.carList[this.currentIndex].price.ToString("n0");
		}
	}
}
