/*
 * Button handlers that pass the showroom's selected index to the main menu as a car or tank
 * choice.
 */
using UnityEngine;

public class SelectCar : MonoBehaviour {

	public void SelectedCar()
	{
		MenuHandlerMainMenu.Instance.SelectCar(Showroom.Instance.carIndex);
	}

	public void SelectedTank()
	{
		MenuHandlerMainMenu.Instance.SelectTank(Showroom.Instance.carIndex);
	}
}
