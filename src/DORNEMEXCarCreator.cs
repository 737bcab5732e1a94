/*
 * Turns each entry of a CarList into construction data for the native physics library and creates
 * one physics car per entry, in list order. make_cardata fills the fields shared by all cars from
 * the car type, and make_player_cardata adds player flags. CreateCars then adds per-type extra
 * data before calling PhysDLL.PhysicsCreateCar. The list index becomes each car's car_number, so
 * physics car numbers follow list positions.
 */
using System.Runtime.InteropServices;

public class DORNEMEXCarCreator
{
    static PhysType.CarPhobConstructionData make_cardata(
            int car_idx,
            PhysType.CarType cartype,
            int driver_number
                )
    {
        PhysType.CarPhobConstructionData cpcd =
                new PhysType.CarPhobConstructionData()
                ;
        // size records the marshalled size in bytes of this data, as Marshal.SizeOf computes it.
        cpcd.size =
                Marshal.SizeOf(cpcd)
                ;
        cpcd._offset =
                0
                ;
        // Mass and the three moments are left at 0 here; nothing else in this file sets them.
        cpcd.mass =
        cpcd.mx =
        cpcd.my =
        cpcd.mz =
                0
                ;
        cpcd.cartype =
                (int)cartype
                ;
        cpcd.driver_number =
                driver_number
                ;

        // Each car type maps to its own fixed phobtype code. A type outside the five cases only
        // triggers the assert and leaves phobtype at its initial value.
        switch (cartype)
        {
        case PhysType.CarType.PLAYER_CAR:
            cpcd.phobtype =
                    65261
                    ;
            break;
        case PhysType.CarType.AI_CAR:
            cpcd.phobtype =
                    41418
                    ;
            break;
        case PhysType.CarType.PACE_CAR:
            cpcd.phobtype =
                    708298
                    ;
            break;
        case PhysType.CarType.GHOST_CAR:
            cpcd.phobtype =
                    16705
                    ;
            break;
        case PhysType.CarType.NET_CAR:
            cpcd.phobtype =
                    61453
                    ;
            break;
        default:
            DORNEMEXDebug.Assert(false);
            break;
        }

        cpcd.carname =
                cartype == PhysType.CarType.PACE_CAR ?
                        1 :
                        0
                        ;
        cpcd.flags =
                0
                ;
        cpcd.body_style =
                0
                ;

        // car_idx is the position in the list, which is separate from driver_number, taken from
        // the persona.
        cpcd.car_number =
                car_idx
                ;

        return cpcd;
    }

    static PhysType.CarPhobConstructionData make_player_cardata(
            int car_idx,
            int player_idx,
            int driver_number
                )
    {
        PhysType.CarPhobConstructionData cpcd =
                make_cardata(
                    car_idx,
                    PhysType.CarType.PLAYER_CAR,
                    driver_number
                        )
                        ;
        // player_idx must stay under 4 so that it fits in the two low bits without touching the
        // 0x4 bit; player 1, for example, gives flags 0x5.
        DORNEMEXDebug.Assert(
                player_idx < 4
                    )
                    ;
        cpcd.flags =
                0x4 |               /*  IS_PLAYER   */
                player_idx
                ;

        return cpcd;
    }

    public static void CreateCars(CarList cl)
    {
        for (int car_idx = 0;
                car_idx < cl.Count();
                car_idx++
                )
        {
            int driver_number =
                    cl[car_idx].driver_number
                    ;
            // The casts below rely on each subclass fixing its own car_type in its constructor; an
            // entry whose class did not match its type would throw InvalidCastException.
            switch (cl[car_idx].car_type)
            {
            case PhysType.CarType.PLAYER_CAR:
            {
                PlayerCarEntry pce =
                        (PlayerCarEntry)cl[car_idx]
                        ;
                PhysType.CarPhobConstructionData cpcd =
                        make_player_cardata(
                            car_idx,
                            pce.player_idx,
                            driver_number
                                )
                                ;
                PhysDLL.PhysicsCreateCar(cpcd);
            }
            break;

            case PhysType.CarType.AI_CAR:
            {
                PhysType.CarPhobConstructionData cpcd =
                        make_cardata(
                            car_idx,
                            PhysType.CarType.AI_CAR,
                            driver_number
                                )
                                ;
                PhysDLL.PhysicsCreateCar(cpcd);
            }
            break;

            case PhysType.CarType.PACE_CAR:
            {
                PhysType.CarPhobConstructionData cpcd =
                        make_cardata(
                            car_idx,
                            PhysType.CarType.PACE_CAR,
                            driver_number
                                )
                                ;
                PhysDLL.PhysicsCreateCar(cpcd);
            }
            break;

            case PhysType.CarType.GHOST_CAR:
            {
                PhysType.CarPhobConstructionData cpcd =
                        make_cardata(
                            car_idx,
                            PhysType.CarType.GHOST_CAR,
                            driver_number
                                )
                                ;
                GhostCarEntry gce =
                        (GhostCarEntry)cl[car_idx]
                        ;
                // extra is the only field set beyond make_cardata's output: for a ghost car it
                // holds target_car, and for a net car it holds mp_idx.
                cpcd.extra =
                        gce.target_car
                        ;

                PhysDLL.PhysicsCreateCar(cpcd);
            }
            break;

            case PhysType.CarType.NET_CAR:
            {
                PhysType.CarPhobConstructionData cpcd =
                        make_cardata(
                            car_idx,
                            PhysType.CarType.NET_CAR,
                            driver_number
                                )
                                ;
                NetCarEntry nce =
                        (NetCarEntry)cl[car_idx]
                        ;
                cpcd.extra =
                        nce.mp_idx
                        ;

                PhysDLL.PhysicsCreateCar(cpcd);
            }
            break;

            // An unknown car type only asserts, and no physics car is created for that index;
            // later entries still keep their own list positions as car_number.
            default:
                DORNEMEXDebug.Assert(false);
                break;
            }
        }
    }
}
