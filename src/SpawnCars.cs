/*
 * Endless coroutine that spawns traffic: while the race state is normal it clones a random
 * template child of Cars into the container held by Cars' last child, then waits a random spawn
 * time that shortens as AppStruct.coeficienteVel rises.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpawnCars : MonoBehaviour {

    //cars
    public Transform Cars;
    public float SpawnCarMin;
    public float SpawnCarMax;

    void Start() {
    }

    public IEnumerator spawn() {
        int i=0;
        WaitForSeconds time = new WaitForSeconds (0.05f);

        while (true) {
            if (AppStruct.estadoJuego==EstadoJuego.normal) {
                // Range's int upper bound is exclusive, so the last child, which is the container,
                // is never picked.
                int carInd = UnityEngine.Random.Range(0, Cars.childCount-1);
                GameObject obj = Instantiate(Cars.GetChild(carInd).gameObject, Cars.GetChild(carInd).position, Quaternion.identity, Cars.GetChild(Cars.childCount-1)) as GameObject;
                obj.GetComponent<Cars>().enabled=true;
                obj.GetComponent<Cars>().startCar();
                // Numbers start at 0 but names start at Auto1, since i is incremented before
                // naming.
                obj.GetComponent<Cars>().setNumero(i++);
                obj.name="Auto"+i;
            }

            while(AppStruct.coeficienteVel==0f) yield return time;

            // Slower speeds get a larger multiplier: with SpawnCarMin 1, SpawnCarMax 2 and factor
            // 0.45, a roll of 1.5 waits 1.5 / 0.45 * 1.4 ≈ 4.67 s.
            if (AppStruct.coeficienteVel < 0.4f) {
                yield return new WaitForSeconds(UnityEngine.Random.Range(SpawnCarMin, SpawnCarMax) / AppStruct.coeficienteVel * 1.5f);
            } else if (AppStruct.coeficienteVel < 0.5f) {
                yield return new WaitForSeconds(UnityEngine.Random.Range(SpawnCarMin, SpawnCarMax) / AppStruct.coeficienteVel * 1.4f);
            } else if (AppStruct.coeficienteVel < 0.6f) {
                yield return new WaitForSeconds(UnityEngine.Random.Range(SpawnCarMin, SpawnCarMax) / AppStruct.coeficienteVel * 1.3f);
            } else if (AppStruct.coeficienteVel < 0.7f) {
                yield return new WaitForSeconds(UnityEngine.Random.Range(SpawnCarMin, SpawnCarMax) / AppStruct.coeficienteVel * 1.2f);
            } else if (AppStruct.coeficienteVel < 0.8f) {
                yield return new WaitForSeconds(UnityEngine.Random.Range(SpawnCarMin, SpawnCarMax) / AppStruct.coeficienteVel * 1.1f);
            } else if (AppStruct.coeficienteVel < 0.9f) {
                yield return new WaitForSeconds(UnityEngine.Random.Range(SpawnCarMin, SpawnCarMax) / AppStruct.coeficienteVel * 1.05f);
            } else {
                yield return new WaitForSeconds(UnityEngine.Random.Range(SpawnCarMin, SpawnCarMax) / AppStruct.coeficienteVel);
            }
        }
    }
}
