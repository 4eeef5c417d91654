// Stand-in for the game: what the plug-in's Harmony patches bind to.
using UnityEngine;
using UnityEngine.UI;

public class VitalsUI : MonoBehaviour
{
    private Image _fullnessPercent;
    private Image _fullnessPercentLerped;

    private void Awake()
    {
        _fullnessPercentLerped = newBar("FullnessLerped");
        _fullnessPercent = newBar("Fullness");
    }

    private Image newBar(string name)
    {
        var bar = new GameObject(name);
        bar.transform.parent = transform;
        return bar.AddComponent<Image>();
    }
}

public class Server
{
    public static Server Instance = new Server();

    // The game restores the eater's fullness here.
    public void FinishEatingCreature(Creature creature)
    {
    }
}

public class Item : MonoBehaviour
{
    public int Hp = 100;

    public void LocalHit(int damage, Vector2 knockback, Component attacker)
    {
        Hp -= damage;
    }
}

public class Creature : Item
{
    public int FullnessToRestore;
}

public class PlayerVitals : MonoBehaviour
{
    public int Hp = 100;

    public void LocalHit(int damage, Vector2 knockback, Component attacker, bool stun)
    {
        Hp -= damage;
    }
}

public class PlayerPunching : MonoBehaviour
{
    private int _damage = 10;
    private float _force = 5;
    private Component _target;

    public void Punch(Component target)
    {
        _target = target;
        HitTarget();
    }

    // Each LocalHit loads the damage, then its other arguments in 5 and 6 IL instructions.
    private void HitTarget()
    {
        if (_target is Item item)
        {
            item.LocalHit(_damage, new Vector2(_force, 0), this);
        }
        else if (_target is PlayerVitals vitals)
        {
            vitals.LocalHit(_damage, new Vector2(_force, 0), this, true);
        }
    }
}
