/*
 * Describes each car in a race field: a passport of ids, a car type, and driver details resolved
 * from the game's persona list at construction. Each subclass fixes its car type through the base
 * constructor. Each implements Clone by calling its own constructor again with the stored
 * arguments.
 */
using UnityEngine;

public struct CarPassport
{
    public PersonaId persona_id;
    public ParticipantId participant_id;
    public CarAppearanceId appearance_id;

    public CarPassport(PersonaId persona_id, ParticipantId participant_id, CarAppearanceId appearance_id)
    {
        this.persona_id =
                persona_id
                ;
        this.participant_id =
                participant_id
                ;
        this.appearance_id =
                appearance_id
                ;
    }
}

public abstract class CarEntry
{
    public PhysType.CarType car_type;
    public CarPassport passport;
    public int pitstall_idx;

    public IPersona persona;
    public string driver_name;
    public int driver_number;

    /// <summary>
    /// The persona is looked up once here by passport.persona_id. When the lookup yields null, the
    /// car takes the name "Pace Car" and driver number -999. pitstall_idx starts at -1 and is left
    /// for other code to set.
    /// </summary>
    public CarEntry(PhysType.CarType car_type, CarPassport passport)
    {
        this.car_type =
                car_type
                ;
        this.passport =
                passport
                ;
        persona =
                DORNEMEX.GameState.GSProxy.gameState.GetGameDataProvider().personaList.GetById(passport.persona_id)
                ;
        if (persona != null)
        {
            driver_name =
                    persona.driverName
                    ;
            driver_number =
                    persona.carNumber
                    ;
        }
        else
        {
            driver_name =
                    "Pace Car";
            driver_number =
                    -999
                    ;
        }
        pitstall_idx =
                -1;
    }

    public bool IsPlayerCar()
    {
        return
                car_type == PhysType.CarType.PLAYER_CAR
                ;
    }

    /// <summary>
    /// Clones are rebuilt through constructors, so they look up the persona again and start with
    /// pitstall_idx -1 instead of copying the source's values. Their driver_name and driver_number
    /// come from the new lookup.
    /// </summary>
    public abstract CarEntry Clone();
}

public class AICarEntry : CarEntry
{
    public AICarEntry(CarPassport passport) : base(PhysType.CarType.AI_CAR, passport)
    {
    }

    public override CarEntry Clone()
    {
        return
                new AICarEntry(this.passport);
    }
}

public class NetCarEntry : CarEntry
{
    public int mp_idx;
    /// <summary>
    /// Kept as a bool; Clone turns it back into a DriverType, so only HUMAN round-trips as human.
    /// </summary>
    public bool is_human;

    public enum DriverType
    {
        HUMAN,
        NONHUMAN
    };

    public NetCarEntry(int mp_idx, CarPassport passport, DriverType driver_type) : base(PhysType.CarType.NET_CAR, passport)
    {
        this.mp_idx =
                mp_idx
                ;
        this.is_human =
                (driver_type == DriverType.HUMAN)
                ;
    }

    public override CarEntry Clone()
    {
        return
                new NetCarEntry(this.mp_idx, this.passport, is_human ? DriverType.HUMAN : DriverType.NONHUMAN)
                ;
    }
}

public class PlayerCarEntry : CarEntry
{
    public int player_idx;

    public PlayerCarEntry(int player_idx, CarPassport passport) : base(PhysType.CarType.PLAYER_CAR, passport)
    {
        this.player_idx =
                player_idx
                ;
    }

    public override CarEntry Clone ()
    {
        return
                new PlayerCarEntry(this.player_idx, this.passport)
                ;
    }
}

public class GhostCarEntry : CarEntry
{
    /// <summary>
    /// When cars are created, target_car is passed to the physics side as the construction data's
    /// extra field.
    /// </summary>
    public int target_car;

    public GhostCarEntry(int target_car, CarPassport passport) : base(PhysType.CarType.GHOST_CAR, passport)
    {
        this.target_car =
                target_car
                ;
    }

    public override CarEntry Clone ()
    {
        return
                new GhostCarEntry(this.target_car, this.passport)
                ;
    }
}

public class PaceCarEntry : CarEntry
{
    /// <summary>
    /// Uses the invalid persona and participant ids with the pace car appearance. If the persona
    /// lookup returns null for that id, the base constructor names the car "Pace Car".
    /// </summary>
    public PaceCarEntry() : base(PhysType.CarType.PACE_CAR, new CarPassport(PersonaId.INVALID_PERSONA_ID, ParticipantId.INVALID_ID, CarAppearanceId.PACE_CAR_ID))
    {
    }

    public override CarEntry Clone ()
    {
        return
                new PaceCarEntry()
                ;
    }
}
