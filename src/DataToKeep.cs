/*
 * Keeps one persistent instance holding yourMoney across scene loads; any later copies destroy
 * themselves.
 */
using UnityEngine;

public class DataToKeep : MonoBehaviour {
    public static DataToKeep instance;
    public int yourMoney;
    void Awake() {
        if(instance != null && instance != this) {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }
}
