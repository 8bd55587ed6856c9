namespace AWSHelper.SimpleDB
{
    public enum EnumStatusSolvobex
    {
        /// <summary>
        /// Values are explicit and gapped, so the numbers must stay fixed wherever they are stored
        /// or compared.
        /// </summary>
        Todos = 1,
        NaoConsultado = 2,
        Autorizado = 10,
        Cancelado = 20,
        Denegado = 30,
        Inexistente = 40,
        Outros = 60
    }
}
