/*
 * Shows a three-slot car carousel: cars[1] holds the selected model, and cars[0] and cars[2] hold
 * its neighbours, wrapping around carsID. returnCars moves AppStruct.selectCar and refreshes the
 * sprites, the overlays and the player's car. selectCar also saves the choice when the
 * carsPlayerOn entry for it is true.
 */
using UnityEngine;
public class SelectCars : MonoBehaviour {
    private GameObject[] carsList=new GameObject[3];
    public GameObject[] cars;
    public void StartSelectCars() {
        for(int i=0; i<carsList.Length; i++) {
            carsList[i]=new GameObject("CarSelect"+i);
        }
        // -1 redraws the current selection without moving it.
        returnCars(-1);
    }

    /// <summary>
    /// Direction 0 moves left and 1 moves right; returns the selected entry of carsPlayerOn.
    /// </summary>
    public bool returnCars(int direccion) {
        int indRight=0;
        int indLeft=0;

        if(direccion==0)AppStruct.selectCar--;
        else if(direccion==1)AppStruct.selectCar++;

        // Wraps both ways: with 5 models, stepping right from 4 gives 5, which the next branch
        // turns into 0 with neighbours 4 and 1; stepping left from 0 gives -1, which becomes 4
        // with neighbours 3 and 0.
        if(AppStruct.selectCar==-1 || AppStruct.selectCar==AppStruct.carsID.Length-1) {
            AppStruct.selectCar=AppStruct.carsID.Length-1;

            cars[1].GetComponentInChildren<SpriteRenderer>().sprite=Resources.Load("Cars/"+AppStruct.carsID[AppStruct.selectCar], typeof(Sprite)) as Sprite;
            cars[0].GetComponentInChildren<SpriteRenderer>().sprite=Resources.Load("Cars/"+AppStruct.carsID[indLeft=(AppStruct.selectCar-1)], typeof(Sprite)) as Sprite;
            cars[2].GetComponentInChildren<SpriteRenderer>().sprite=Resources.Load("Cars/"+AppStruct.carsID[indRight=0], typeof(Sprite)) as Sprite;
        } else if(AppStruct.selectCar==AppStruct.carsID.Length || AppStruct.selectCar==0) {
            AppStruct.selectCar=0;

            cars[1].GetComponentInChildren<SpriteRenderer>().sprite=Resources.Load("Cars/"+AppStruct.carsID[0], typeof(Sprite)) as Sprite;
            cars[0].GetComponentInChildren<SpriteRenderer>().sprite=Resources.Load("Cars/"+AppStruct.carsID[indLeft=AppStruct.carsID.Length-1], typeof(Sprite)) as Sprite;
            cars[2].GetComponentInChildren<SpriteRenderer>().sprite=Resources.Load("Cars/"+AppStruct.carsID[indRight=(AppStruct.selectCar+1)], typeof(Sprite)) as Sprite;
        } else {
            cars[1].GetComponentInChildren<SpriteRenderer>().sprite=Resources.Load("Cars/"+AppStruct.carsID[AppStruct.selectCar], typeof(Sprite)) as Sprite;
            cars[0].GetComponentInChildren<SpriteRenderer>().sprite=Resources.Load("Cars/"+AppStruct.carsID[indLeft=(AppStruct.selectCar-1)], typeof(Sprite)) as Sprite;
            cars[2].GetComponentInChildren<SpriteRenderer>().sprite=Resources.Load("Cars/"+AppStruct.carsID[indRight=(AppStruct.selectCar+1)], typeof(Sprite)) as Sprite;
        }

        // Side cars show child 0, and the centre car shows child 1, when the model's carsPlayerOn
        // entry is false.
        cars[0].transform.GetChild(0).gameObject.SetActive(!AppStruct.carsPlayerOn[indLeft]);
        cars[2].transform.GetChild(0).gameObject.SetActive(!AppStruct.carsPlayerOn[indRight]);
        cars[1].transform.GetChild(1).gameObject.SetActive(!AppStruct.carsPlayerOn[AppStruct.selectCar]);

        if(AppStruct.game.player)AppStruct.game.player.setCar();
        return AppStruct.carsPlayerOn[AppStruct.selectCar];
    }

    public void selectCar(int dir) {
        // Saves only when returnCars reports true, but always refreshes the player's car, and
        // refreshes the stats panel when it is active.
        if(returnCars(dir))AppStruct.savePlayerSelectCar();

        AppStruct.game.player.setCar();
        if(AppStruct.game.stats.isActiveAndEnabled)
            AppStruct.game.stats.actualizarStatsCar(AppStruct.selectCar);
    }
}
