/*
 * Wires the adapter's components for the shared dependency-injection base. OnInitialize maps
 * configuration interfaces to their config classes and registers the REST and SNMP clients, the
 * database context and repositories, and the alarm and timing services. It also registers six task
 * classes as services. Program hands DependencyFactory.Instance to ServiceProgram.Main.
 */
using Braroro.Elvovia.Libs.DependencyInjection;
using Braroro.Elvovia.TC.Libs.Abstractions.Config;
using Braroro.Elvovia.TC.Libs.Abstractions.ServiceHosting;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Config;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Rest;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Snmp;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Tasks;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.WorkerService;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter
{
    public class DependencyFactory : DependencyFactoryBase<DependencyFactory>
    {
        /// <summary>
        /// The constructor is protected, so callers reach the factory through the inherited
        /// Instance member, as Program does, instead of creating their own.
        /// </summary>
        protected DependencyFactory()
        {
        }

        protected override void OnInitialize()
        {
            RegisterConfig<ICircuitBreakerConfiguration, CircuitBreakerConfiguration>();
            RegisterConfig<IOmniaServerRestClientConfig, OmniaServerRestClientConfig>();
            RegisterType<IOmniaServerRestClient, OmniaServerRestClient>();
            RegisterType<ISnmpClientNtcip1209, SnmpClientExtension>();
            // The database context is registered under its own concrete type, so consumers ask for
            // Ntcip1209AdapterDbContext directly rather than through an interface.
            RegisterType<Ntcip1209AdapterDbContext>();
            // AlarmService is the only registration here made a singleton, so every consumer
            // shares its single in-memory list of current alarms.
            RegisterTypeAsSingleton<IAlarmService, AlarmService>();
            RegisterType<ITimingService, TimingService>();
            RegisterConfig<ITaskAssetsAlignmentConfig, TaskAssetsAlignmentConfig>();
            RegisterConfig<ITaskCollectDataFromTssConfig, TaskCollectDataFromTssConfig>();
            RegisterConfig<ITaskDiagnosticConfig, TaskDiagnosticConfig>();
            RegisterConfig<ITaskCommandConfiguration, TaskCommandConfiguration>();
            RegisterConfig<ITaskConfiguratorConfiguration, TaskConfiguratorConfiguration>();
            RegisterConfig<ITaskBaseConnectionParametersConfig, TaskBaseConnectionParametersConfig>();
            RegisterConfig<ITaskAlarmConfig, TaskAlarmConfig>();     
            RegisterType<IMeasurementDbRepository, MeasurementDbRepository>();
            RegisterType<IDetectorDbRepository, DetectorDbRepository>();
            RegisterType<IAssetDbRepository, AssetDbRepository>();
            RegisterType<ICommandResponseDbRepository, CommandResponseDbRepository>();
            RegisterType<ISensorStatusRepository, SensorStatusRepository>();
            RegisterType<IAlarmRepository, AlarmStatusRepository>();
            RegisterType<ICurrentAlarmRepository, CurrentAlarmStatusRepository>();
            RegisterType<IDiagnosticStatusRepository, DiagnosticStatusRepository>();
            RegisterType<IMeasurementClassificationDbRepository, MeasurementClassificationDbRepository>();

            
            //Tasks
            RegisterService<TaskDiagnostic>();
            // Together with TaskDiagnostic above, the task classes go through RegisterService
            // rather than RegisterType.
            RegisterService<TaskAlarm>();
            RegisterService<TaskCollectDataFromTss>();
            RegisterService<TaskAssetsAlignment>();
            RegisterService<TaskConfigurator>();
            RegisterService<TaskCommand>();
        }
    }
}
