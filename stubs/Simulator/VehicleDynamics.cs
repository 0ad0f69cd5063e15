// Stand-in for the simulator's VehicleDynamics (vehicle model; not this program's code): it holds the vehicle that the host loads
// and computes nothing of its own.
using System;
using TellaDor.Services;
using VehicleDatabase;

namespace VehicleDynamics
{
    public enum TransferState
    {
        TwoH,
        FourH,
        FourL
    }

    public interface IFuelTank
    {
        float Consumption { get; }
        float MeanConsumption { get; }
    }

    public interface IVehicleWiperManager
    {
    }

    public class FuelTank : IFuelTank
    {
        public float Consumption { get; set; }
        public float MeanConsumption { get; set; }
    }

    public class Dynamics
    {
        public FuelTank FuelTank = new FuelTank();

        public T GetInteriorComponent<T>() where T : class
        {
            return FuelTank as T;
        }
    }

    public class Vehicle
    {
        public Dynamics Dynamics = new Dynamics();
    }

    public interface IVehicleService : IService
    {
        UserVehicleHelper StaticInfo { get; }
        UserVehicleHelper RemoteStaticInfo { get; }
        Vehicle MainVehicle { get; }

        void SubscribeVehicleReady(Action onVehicleReady);
    }

    /// <summary>Holds the vehicle that the host loads; the observer panel watches a vehicle of the same model.</summary>
    public class VehicleService : IVehicleService
    {
        private Action _onVehicleReady;

        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;

        public UserVehicleHelper StaticInfo { get; private set; }
        public UserVehicleHelper RemoteStaticInfo => StaticInfo;
        public Vehicle MainVehicle { get; private set; }

        public void Load(UserVehicleHelper vehicle, Vehicle mainVehicle)
        {
            StaticInfo = vehicle;
            MainVehicle = mainVehicle;
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
            _onVehicleReady?.Invoke();
            _onVehicleReady = null;
        }

        public void SubscribeVehicleReady(Action onVehicleReady)
        {
            if (IsServiceReady)
                onVehicleReady();
            else
                _onVehicleReady += onVehicleReady;
        }
    }
}
