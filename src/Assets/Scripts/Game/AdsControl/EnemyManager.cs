/*
 * Gives a regular enemy a random color and a health value scaled by room number and death count,
 * then copies health into its text and bar each frame. The player's attacks lower Health from
 * outside.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VFX;

public class EnemyManager : MonoBehaviour
{
    public float Health = 0;
    float Health_max;
    public Text Health_text;
    public Image Health_bar;
    public Renderer Renderer;
    public Material mat;
    public Material AlphaMat;

    public Color[] matColors;
    public VisualEffect AttackVFX;
    // Start is called before the first frame update
    void Start()
    {
        RandomEnemyColor();
        ResetHealth();
    }

    // Update is called once per frame
    void Update()
    {
        Health_text.text = Health.ToString("f0");
        Health_bar.fillAmount = Health / Health_max;
    }

    [ContextMenu("随机颜色")]
    public void RandomEnemyColor()
    {
        Renderer.material = mat;
        int matRandom = Random.Range(0, matColors.Length);
        mat.color = matColors[matRandom];
        AlphaMat.color = matColors[matRandom];
    }

    public void ResetHealth()
    {
        // The base is 1.015 plus 0.03 per death, capped at 0.285, raised to RoomNum minus 4. Room
        // 14 with 2 deaths gives 100 × 1.075^10 ≈ 206, and rooms below 4 clamp up to 100.
        Health = Mathf.Clamp(100 * Mathf.Pow(1.015f + Mathf.Clamp(GameManager.manager.DeadTimes * 0.030f,0,0.285f),(GameManager.manager.RoomNum - 4)),100,6666666666);
        Health_max = Health;
        Health_text.transform.parent.gameObject.SetActive(true);
    }

    public void PlayAttackVFX()
    {
        AttackVFX.Play();
        GetComponent<AudioSource>().Play();
    }
}
