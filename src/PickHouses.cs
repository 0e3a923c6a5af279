/*
 * Lets the player pick up shells and eat algae while touching trigger colliders. The Use input
 * only raises a flag, and Update clears it, so a press counts only in trigger callbacks that run
 * before that reset. A shell whose size band fits the player's size shows the matching child
 * model, marks PlayerController as housed and destroys the shell in the world; a player who is too
 * small sees the alert instead. Eating algae restores hunger, grows size and scale, and destroys a
 * worn model once the player has outgrown it.
 */
using UnityEngine;
using UnityEngine.UI;
public class PickHouses : MonoBehaviour {

    public Controls controls;
    public Text alert;
    /// <summary>
    /// Child models shown on the player's back, one per kind of shell; only the worn one is active.
    /// </summary>
    private GameObject lattina, bottiglia1, bottiglia2, bottiglia3, tappo, barile, vaso, campana, radioattivo, polizia, ambulanza, player;
    private PlayerController pC;
    private bool useIt;
    private void Awake()
    {
        // A missing child makes Find return null and the .gameObject access throw, so every named
        // child must exist.
        lattina = transform.Find("lattinacasa").gameObject;
        bottiglia1 = transform.Find("bottiglia1casa").gameObject;
        bottiglia2 = transform.Find("bottiglia2casa").gameObject;
        bottiglia3 = transform.Find("bottiglia3casa").gameObject;
        tappo = transform.Find("tappocasa").gameObject;
        barile = transform.Find("barilecasa").gameObject;
        vaso = transform.Find("casablupivotGiusti").gameObject;
        campana = transform.Find("campana").gameObject;
        radioattivo = transform.Find("barilottoRadioattivo").gameObject;
        polizia = transform.Find("Polizia").gameObject;
        ambulanza = transform.Find("Ambulanza").gameObject;
        // The handler only raises the flag, so the pickup itself happens in OnTriggerStay, which
        // knows which collider is being touched.
        controls.Paguro.Use.performed += ctx => Use();
        pC = FindObjectOfType<PlayerController>();
    }

    private void Use() {
        useIt = true;
    }

    private void Update(){
        useIt = false;
    }

    /// <summary>
    /// Called for each overlapping collider in each physics step, so one press can eat several
    /// algae at once.
    /// </summary>
    void OnTriggerStay(Collider other){
        if (useIt)
        {
            // Shells are considered only when none is worn. The size bands are: Lattina and Tappo
            // 1–5, Bottiglia1–3 6–10, Barile 11–15, Vaso 16–20, Campana and Radioattivo 21–25, and
            // Auto 26–30. Above its band a shell does nothing; below it, the alert is shown.
            if (!pC.has_house_on_ass)
            {
                if (other.gameObject.tag == "Lattina")
                {
                    // These two need no alert branch, since size starts at 1 and only grows.
                    if (pC.size >= 1 && pC.size <= 5)
                    {
                        pC.has_house_on_ass = true;
                        lattina.SetActive(true);
                        // The collider sits on a child of the shell, and its parent is removed so
                        // the whole shell goes.
                        Destroy(other.transform.parent.gameObject);
                    }
                }
                else if (other.gameObject.tag == "Tappo")
                {
                    if (pC.size >= 1 && pC.size <= 5)
                    {
                        pC.has_house_on_ass = true;
                        tappo.SetActive(true);
                        Destroy(other.transform.parent.gameObject);
                    }
                }
                else if (other.gameObject.tag == "Bottiglia1")
                {
                    if (pC.size >= 6 && pC.size <= 10)
                    {
                        pC.has_house_on_ass = true;
                        bottiglia1.SetActive(true);
                        Destroy(other.transform.parent.gameObject);
                    }
                    else if (pC.size < 6)
                    {
                        alert.gameObject.SetActive(true);
                    }
                }
                else if (other.gameObject.tag == "Bottiglia2")
                {
                    if (pC.size >= 6 && pC.size <= 10)
                    {
                        pC.has_house_on_ass = true;
                        bottiglia2.SetActive(true);
                        Destroy(other.transform.parent.gameObject);
                    }
                    else if (pC.size < 6)
                    {
                        alert.gameObject.SetActive(true);
                    }
                }
                else if (other.gameObject.tag == "Bottiglia3")
                {
                    if (pC.size >= 6 && pC.size <= 10)
                    {
                        Debug.Log("ciao");
                        pC.has_house_on_ass = true;
                        bottiglia3.SetActive(true);
                        Destroy(other.transform.parent.gameObject);
                    }
                    else if (pC.size < 6)
                    {
                        alert.gameObject.SetActive(true);
                    }
                }
                else if (other.gameObject.tag == "Barile")
                {
                    if (pC.size >= 11 && pC.size <= 15)
                    {
                        pC.has_house_on_ass = true;
                        barile.SetActive(true);
                        Destroy(other.transform.parent.gameObject);
                    }
                    else if (pC.size < 11)
                    {
                        alert.gameObject.SetActive(true);
                    }
                }
                else if (other.gameObject.tag == "Vaso")
                {
                    if (pC.size >= 16 && pC.size <= 20)
                    {
                        pC.has_house_on_ass = true;
                        vaso.SetActive(true);
                        Destroy(other.transform.parent.gameObject);
                    }
                    else if (pC.size < 16)
                    {
                        alert.gameObject.SetActive(true);
                    }
                }
                else if (other.gameObject.tag == "Campana")
                {
                    if (pC.size >= 21 && pC.size <= 25)
                    {
                        pC.has_house_on_ass = true;
                        campana.SetActive(true);
                        Destroy(other.transform.parent.gameObject);
                    }
                    else if (pC.size < 21)
                    {
                        alert.gameObject.SetActive(true);
                    }
                }
                else if (other.gameObject.tag == "Radioattivo")
                {
                    if (pC.size >= 21 && pC.size <= 25)
                    {
                        pC.has_house_on_ass = true;
                        radioattivo.SetActive(true);
                        Destroy(other.transform.parent.gameObject);
                    }
                    else if (pC.size < 21)
                    {
                        alert.gameObject.SetActive(true);
                    }
                }
                else if (other.gameObject.tag == "Auto")
                {
                    // The Auto tag equips the polizia model.
                    if (pC.size >= 26 && pC.size <= 30)
                    {
                        pC.has_house_on_ass = true;
                        polizia.SetActive(true);
                        Destroy(other.transform.parent.gameObject);
                    }
                    else if (pC.size < 26)
                    {
                        alert.gameObject.SetActive(true);
                    }
                }
            }

            // Lies outside the has_house_on_ass check, so algae can be eaten whether or not a
            // shell is worn, even in the same step as a pickup.
            if (other.gameObject.tag == "Alghe") {
                // Caps hunger at maxHungry. For example, with maxHungry 1 and hungry 0.8, the sum
                // 1.1 passes the cap, so hungry becomes 1.
                if (pC.hungry + 0.3f >= pC.maxHungry) {
                    pC.hungry = pC.maxHungry;
                } else {
                    pC.hungry += 0.3f;
                }

                // The worn flag is cleared first. A branch that destroys an outgrown model leaves
                // it cleared so a bigger shell can be taken, and the final else restores it when
                // nothing was outgrown.
                pC.size++;
                bool worn = pC.has_house_on_ass;
                pC.has_house_on_ass = false;

                // Each threshold is one past its band's top. For example, a Lattina worn at size 5
                // is destroyed when a meal takes size to 6. Destroyed Unity objects test false and
                // unworn models are inactive, so the checks find the worn model, and only the
                // first match in the chain is removed.
                if (pC.size >= 6 && lattina && lattina.activeSelf)
                {
                    Destroy(lattina.gameObject);
                    
                }
                else if (pC.size >= 6 && tappo && tappo.activeSelf)
                {

                    Destroy(tappo.gameObject);
                }
                else if (pC.size >= 11 && bottiglia1 && bottiglia1.activeSelf)
                {

                    Destroy(bottiglia1.gameObject);
                }
                else if (pC.size >= 11 && bottiglia2 && bottiglia2.activeSelf)
                {

                    Destroy(bottiglia2.gameObject);
                }
                else if (pC.size >= 11 && bottiglia3 && bottiglia3.activeSelf)
                {

                    Destroy(bottiglia3.gameObject);
                }
                else if (pC.size >= 16 && barile && barile.activeSelf)
                {

                    Destroy(barile.gameObject);
                }
                else if (pC.size >= 21 && vaso && vaso.activeSelf)
                {

                    Destroy(vaso.gameObject);
                }
                else if (pC.size >= 26 && campana && campana.activeSelf)
                {

                    Destroy(campana.gameObject);
                }
                else if (pC.size >= 26 && radioattivo && radioattivo.activeSelf)
                {

                    Destroy(radioattivo.gameObject);
                }
                else if (pC.size >= 31 && ambulanza && ambulanza.activeSelf)
                {

                    Destroy(ambulanza.gameObject);
                }
                else if (pC.size >= 31 && polizia && polizia.activeSelf)
                {
                    Destroy(polizia.gameObject);
                }
                else pC.has_house_on_ass = worn;

                // Each meal adds 0.1 on every axis, so 10 meals take a scale of 1 to 2.
                transform.localScale = new Vector3(transform.localScale.x + 0.1f, transform.localScale.y + 0.1f, transform.localScale.z + 0.1f);

                // Removing the algae lowers the count AlgheGenerator checks, so it spawns a
                // replacement.
                Destroy(other.gameObject);
            }

        }

    }
}
