using System.Collections.Generic;
using System.Linq;
using Iec104.Common;

namespace Iec104.Client
{
    /// <summary>
    /// Fixed identifiers shared by the client driver. Parameter IDs overlap across groups
    /// (ControlledStationPortNumberParameterId and DataLinkLayerGroupId are both 0), so each value
    /// is only meaningful together with its module or group.
    /// </summary>
    public static class Iec104ClientCommon
    {
        /// <summary>
        /// Manual do dispositivo
        /// </summary>
        public const string HelpFile = "Veltebex.Hadron.Iec104.Client.chm";

        /// <summary>
        /// DriverId: 160E 1042: 16.xx = Veltebex / 0E.xx = Rede de sincronizacao de tempo / 10.10 = Driver para Iec104 / 42.xx = Cliente
        /// </summary>
        public const string DeviceId = "160E 1042";

        /// <summary>
        /// Nome da interface conectora
        /// </summary>
        public const string ConnectorInterfaceName = "Nexto.IEC104_CLIENT";

        /// <summary>
        /// Nome da interface conectora para a estacao controlada
        /// </summary>
        public const string ControlledStationConnectorInterfaceName = "Nexto.IEC104_CONTROLLED_STATION";

        /// <summary>
        /// Id do modulo de parametros da estacao controlada
        /// </summary>
        public const string ControlledStationModuleId = "0";

        /// <summary>
        /// Id do modulo de parametros do setor
        /// </summary>
        public const string SectorModuleId = "1";

        /// <summary>
        /// Numero da porta de comunicacao da estacao controlada
        /// </summary>
        public const long ControlledStationPortNumberParameterId = 00;

        /// <summary>
        /// Endereco IP da estacao controlada
        /// </summary>
        public const long ControlledStationIPAddressParameterId = 01;

        /// <summary>
        /// Tempo maximo que o Cliente IEC59870-5-104 pode esperar para enviar uma confirmacao de comando ao Servidor IEC59870-5-104
        /// Default = 30 segundos
        /// </summary>
        public const long ControlledStationTimeOutT1ParameterId = 02;

        /// <summary>
        /// Tempo maximo que o Cliente IEC59870-5-104 pode esperar para enviar uma confirmacao de comando ao Servidor IEC59870-5-104
        /// Default = 20 segundos
        /// </summary>
        public const long ControlledStationTimeOutT2ParameterId = 03;

        /// <summary>
        /// Tempo maximo em que não deve ter trafego de comunicacao com o Servidor IEC59870-5-104, Caso contrario solicita um teste de link
        /// Default = 50 segundos
        /// </summary>
        public const long ControlledStationTimeOutT3ParameterId = 04;

        /// <summary>
        /// Define o numero maximo de APDU Iec 60870 que sera mantida sem confirmacao
        /// Default = 12
        /// </summary>
        public const long ControlledStationKParameterId = 05;

        /// <summary>
        /// Define o numero maximo de APDU Iec 60870 que sera recebida antes de ser enviado uma confirmacao parcial ao Servidor IEC59870-5-104
        /// Default = 8
        /// </summary>
        public const long ConnectedClientWParameterId = 06;

        /// <summary>
        /// Id do parametro do mapeamento de setor (lista - header).
        /// A cada mapeamento de setor eh necessario definir um conjunto de parametros com os itens do mapeamento. Esses parametros sao: modulo de lista (10002), modulos filhos
        /// </summary>
        public const long SectorMappingsParameterListHeaderId = 10000;

        /// <summary>
        /// Id do parametro do mapeamento de setor (lista - primeiro item)
        /// </summary>
        public const long SectorMappingsFirstParameterId = 10002;

        /// <summary>
        /// Id do parametro do endereco de setor (ASDU)
        /// </summary>
        public const long SectorCommonAddressAsduParameterId = 10;

        /// <summary>
        /// Id do parametro Intervalo de Solicitação de Varredura geral para as station pertencentes ao Mapeamento
        /// </summary>
        public const long SectorGeneralInterrogationPeriodParameterId = 100;

        /// <summary>
        /// Id do parametro Intervalo de Solicitação de Varredura de Contadores para as station pertencentes ao Mapeamento
        /// </summary>
        public const long SectorCounterInterrogationParameterId = 101;

        /// <summary>
        /// Id do parametro do TimeOut que o cliente deve esperar pela resposta a um comando enviado ao servidor
        /// </summary>
        public const long SectorCommandResponseTimeOutParameterId = 102;

        /// <summary>
        /// Habilita eventos de queda de comunicacao como modulos de eventos.
        /// Ao enviar o primeiro dado de um mapemaneto é zerado o contador de falha de comunicação. A partir dessa configuração, se ocorrer uma falha de comunicação, o driver irá
        /// gerar um evento de falha de comunicação. Após a comunicação ser restabelecida, será gerado outro evento.
        /// </summary>
        public const long SectorEnableCommunicationLossEvents = 103;

        /// <summary>
        /// Grupo para mostrar parametros da camada de enlace de dados.
        /// </summary>
        public const int DataLinkLayerGroupId = 000;

        /// <summary>
        /// Grupo para mostrar parametros da camada de aplicacao.
        /// </summary>
        public const int ApplicationLayerGroupId = 001;

        /// <summary>
        /// Lista de tipos suportados
        /// </summary>
        public static IReadOnlyList<int> AllClientTypes { get; } =
            Iec104Types.AllTypes.Except(new[]
                {
                    14,
                    13
                }).ToArray();
    }
}
