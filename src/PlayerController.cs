/*
 * Drives the player character. Movement input stores a direction that Update applies each frame as
 * forward motion from y and yaw from x; the same callback toggles the walk animation and the sand
 * particles. FixedUpdate drains hunger and, once hunger drops below zero, drains health instead,
 * and Update mirrors both into the UI sliders. has_house_on_ass and size are shared state that
 * PickHouses and FishAI read and change.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public Slider heathBar, hungryBar;
    public Controls controls;
    public float speed;
    public float rotationSpeed;
    Rigidbody rb;
    public Vector2 dir;
    public Animator anim;
    public bool has_house_on_ass;
    public float maxHealth;
    public float health;
    public float maxHungry;
    public float hungry;
    public ParticleSystem sabbia;
    public int size;
    private void Awake()
    {
        // Size 1 is the bottom of the smallest shell band in PickHouses.
        size = 1;
        Cursor.visible = false;
        // dir is kept between callbacks, so Update keeps moving the player until a callback
        // supplies Vector2.zero.
        controls.Paguro.Movement.performed += ctx => Move(ctx.ReadValue<Vector2>());
    }

    void Start()
    {
        has_house_on_ass = false;
        heathBar.maxValue = maxHealth;
        hungryBar.maxValue = maxHungry;
        health = maxHealth;
        hungry = maxHungry;
    }
    void Update()
    {
        transform.position += transform.forward * dir.y * speed * Time.deltaTime;
        transform.Rotate(new Vector3(0,dir.x * rotationSpeed * Time.deltaTime));
        hungryBar.value = hungry;
        heathBar.value = health;
    }

    private void FixedUpdate()
    {
        // In FixedUpdate, Time.deltaTime returns the fixed step, so hunger falls 0.1 per second.
        // For example, maxHungry 1 empties in about 10 seconds, then health drops at the same
        // rate.
        if (hungry >= 0) {
            hungry -= Time.deltaTime * 0.1f;
        } else {
            health -= Time.deltaTime * 0.1f;
        }
    }

    private void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.tag == "teleport") {
            FindObjectOfType<SceneController>().LoadLevel(2);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Plays the sound only when it is not already playing, so repeated bumps don't restart it;
        // such objects need an AudioSource.
        if (collision.gameObject.tag == "barilla" && !collision.gameObject.GetComponent<AudioSource>().isPlaying)
        {
            collision.gameObject.GetComponent<AudioSource>().Play();
        }
    }

    private void Move(Vector2 direction) {
        dir = direction;

        if (dir != Vector2.zero) {
            anim.SetFloat("speed", 1);
            if(!sabbia.isPlaying)
                sabbia.Play();
        } else {
            if (sabbia.isPlaying)
                sabbia.Stop();
            anim.SetFloat("speed", 0);
        }
    }

    /// <summary>
    /// The controls are enabled and disabled together with this component, so movement callbacks
    /// stop while it is disabled.
    /// </summary>
    private void OnEnable()
    {
        controls.Enable();
    }
    private void OnDisable()
    {
        controls.Disable();
    }
}
