-- Esquema de WELVAVEX.RH en MariaDB (el servidor corre con --lower-case-table-names=1).
-- Tablas y columnas tal como las leen y escriben los managers; los tipos siguen sus lecturas:
-- Field<short> SMALLINT, Field<int> INT, Field<decimal> DECIMAL, Field<Double> DOUBLE,
-- Field<bool> BOOLEAN; una fecha leída con Field<DateTime> es NOT NULL.
-- db/setup.sh lo carga en una base vacía.

-- Tablas del resto del sistema que los managers unen

CREATE TABLE PL_Empleados (
    Empresa INT NOT NULL,
    Empleado INT NOT NULL,
    Nombre VARCHAR(60) NOT NULL,
    Apellido1 VARCHAR(60) NOT NULL,
    Apellido2 VARCHAR(60) NOT NULL,
    Estado CHAR(1) NOT NULL DEFAULT 'A',
    Salario DECIMAL(18,2) NOT NULL DEFAULT 0,
    ListaNegra CHAR(1) NOT NULL DEFAULT '0',
    PRIMARY KEY (Empresa, Empleado)
);

CREATE TABLE RH_AccionPersonal (
    Empresa INT NOT NULL,
    Empleado INT NULL,
    Numero INT NOT NULL,
    Tipo VARCHAR(10) NOT NULL,
    Fecha DATETIME NOT NULL,
    Comentario VARCHAR(250) NULL,
    Estado CHAR(1) NOT NULL,
    PRIMARY KEY (Empresa, Numero)
);

CREATE TABLE RH_Categorias (
    Empresa INT NOT NULL,
    Categoria INT NOT NULL,
    Descripcion VARCHAR(100) NOT NULL,
    Salario_Minimo DECIMAL(18,2) NOT NULL,
    Salario_Maximo DECIMAL(18,2) NOT NULL,
    Comentario VARCHAR(250) NULL,
    Usuario_Modifica VARCHAR(50) NULL,
    Usuario_Fecha_Actualiza DATETIME NULL,
    PRIMARY KEY (Empresa, Categoria)
);

-- Consecutivos de PL_ConsecutivoWeb: uno por (Empresa, Tipo)
CREATE TABLE PL_Consecutivos (
    Empresa INT NOT NULL,
    Tipo VARCHAR(50) NOT NULL,
    Consecutivo INT NOT NULL,
    PRIMARY KEY (Empresa, Tipo)
);

-- Catálogos

CREATE TABLE RH_Tipo_Documentos (
    Empresa INT NOT NULL,
    Id SMALLINT NOT NULL,
    Descripcion VARCHAR(100) NOT NULL,
    Usuario_Modifica VARCHAR(50) NULL,
    Usuario_Fecha_Actualiza DATETIME NULL,
    PRIMARY KEY (Empresa, Id)
);

CREATE TABLE RH_TipoIncapacidad (
    id INT NOT NULL,
    Tipo VARCHAR(10) NOT NULL,
    Descripcion VARCHAR(100) NOT NULL,
    TipoPago VARCHAR(10) NOT NULL,
    AcumCompleto BOOLEAN NOT NULL,
    DiasPaga INT NOT NULL,
    PorcentajePaga DECIMAL(9,2) NOT NULL,
    Tipo_CalculoDeduccion VARCHAR(10) NOT NULL,
    Usuario_Modifica VARCHAR(50) NULL,
    Usuario_Fecha_Actualiza DATETIME NULL,
    PRIMARY KEY (id)
);

CREATE TABLE RH_TipoCXC (
    Empresa INT NOT NULL,
    id INT NOT NULL,
    Nombre VARCHAR(100) NOT NULL,
    CtaContable INT NOT NULL,
    Centro_Costo INT NOT NULL,
    Centro_Costo2 INT NOT NULL,
    Centro_Costo3 INT NOT NULL,
    Centro_Costo4 INT NOT NULL,
    Centro_Costo5 INT NOT NULL,
    Usuario_Modifica VARCHAR(50) NULL,
    Usuario_Fecha_Actualiza DATETIME NULL,
    PRIMARY KEY (Empresa, id)
);

CREATE TABLE RH_TipoAccionInformativa (
    id INT NOT NULL AUTO_INCREMENT,
    nombre VARCHAR(100) NOT NULL,
    fecha_Actualizacion DATETIME NOT NULL,
    Usuario_Modifica VARCHAR(50) NULL,
    Usuario_Fecha_Actualiza DATETIME NULL,
    PRIMARY KEY (id)
);

-- Datos del empleado

CREATE TABLE RH_Hijos (
    Empresa INT NOT NULL,
    Empleado INT NOT NULL,
    Linea INT NOT NULL,
    Nombre VARCHAR(100) NOT NULL,
    Fec_Nacimiento DATETIME NOT NULL,
    Usuario VARCHAR(50) NULL,
    Usuario_Modifica VARCHAR(50) NULL,
    Usuario_Fecha_Actualiza DATETIME NULL,
    PRIMARY KEY (Empresa, Empleado, Linea)
);

CREATE TABLE RH_DocumentosxEmpleado (
    Empresa INT NOT NULL,
    Empleado INT NOT NULL,
    TipoDocumento_id SMALLINT NOT NULL,
    Documento_Nombre VARCHAR(100) NOT NULL,
    Documento_Estado CHAR(1) NOT NULL DEFAULT 'A',
    Documento_Descripcion VARCHAR(250) NULL,
    Documento_Fecha_Obtencion DATETIME NOT NULL,
    Documento_Ubicacion VARCHAR(250) NULL,
    Documento_Fecha_Crea DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    Documento_Usuario_Crea VARCHAR(50) NULL,
    Documento_Fecha_Inactiva DATETIME NOT NULL DEFAULT '1900-01-01',
    Documento_Usuario_Inactiva VARCHAR(50) NULL,
    Documento_Motivo_Anula VARCHAR(250) NULL,
    PRIMARY KEY (Empresa, Empleado, TipoDocumento_id, Documento_Nombre)
);

-- Acciones de personal

CREATE TABLE RH_CategoriasAP (
    Empresa INT NOT NULL,
    Empleado INT NOT NULL,
    Numero INT NOT NULL,
    CategoriaOrigen INT NOT NULL,
    CategoriaDestino INT NOT NULL,
    SalarioAnterior DECIMAL(18,2) NOT NULL,
    SalarioActual DECIMAL(18,2) NOT NULL,
    Usuario_Modifica VARCHAR(50) NULL,
    Usuario_Fecha_Actualiza DATETIME NULL,
    PRIMARY KEY (Empresa, Empleado, Numero)
);

CREATE TABLE RH_CambioPuestos (
    Empresa INT NOT NULL,
    Empleado INT NOT NULL,
    Numero INT NOT NULL,
    PuestoAnterior INT NOT NULL,
    PuestoActual INT NOT NULL,
    Usuario_Modifica VARCHAR(50) NULL,
    Usuario_Fecha_Actualiza DATETIME NOT NULL,
    PRIMARY KEY (Empresa, Empleado, Numero)
);

CREATE TABLE RH_Traslado (
    Empresa INT NOT NULL,
    Empleado INT NOT NULL,
    Numero INT NOT NULL,
    AreaOrigen INT NOT NULL,
    DeptoOrigen INT NOT NULL,
    SeccionOrigen INT NOT NULL,
    OficinaOrigen INT NOT NULL,
    AreaDestino INT NOT NULL,
    DeptoDestino INT NOT NULL,
    SeccionDestino INT NOT NULL,
    OficinaDestino INT NOT NULL,
    Usuario_Modifica VARCHAR(50) NULL,
    Usuario_Fecha_Actualiza DATETIME NOT NULL,
    PRIMARY KEY (Empresa, Empleado, Numero)
);

CREATE TABLE RH_Aumentos (
    Empresa INT NOT NULL,
    Empleado INT NOT NULL,
    Numero INT NOT NULL,
    SalarioAnterior DECIMAL(18,2) NOT NULL,
    SalarioActual DECIMAL(18,2) NOT NULL,
    Tipo CHAR(1) NOT NULL,
    Usuario_Modifica VARCHAR(50) NULL,
    Usuario_Fecha_Actualiza DATETIME NOT NULL,
    PRIMARY KEY (Empresa, Empleado, Numero)
);

CREATE TABLE RH_AumentosRetroactivos (
    Empresa INT NOT NULL,
    TipoPlanillaAplica INT NOT NULL,
    NumNominaAplica INT NOT NULL,
    Empleado INT NOT NULL,
    NumeroAP INT NOT NULL,
    TipoPlanilla INT NOT NULL,
    NumNomina INT NOT NULL,
    IngresoDeduccion INT NOT NULL,
    Tipo VARCHAR(10) NOT NULL,
    ValorAnterior DECIMAL(18,2) NOT NULL,
    ValorActual DECIMAL(18,2) NOT NULL,
    PRIMARY KEY (Empresa, TipoPlanillaAplica, NumNominaAplica, Empleado, NumeroAP, TipoPlanilla, NumNomina, IngresoDeduccion, Tipo)
);

CREATE TABLE RH_CargaAumento_Excel (
    Empresa INT NOT NULL,
    ID INT NOT NULL,
    Usuario_Crea VARCHAR(50) NULL,
    Fecha_crea DATETIME NOT NULL,
    Comentario VARCHAR(250) NULL,
    Monto DECIMAL(18,2) NOT NULL,
    Porcentaje DECIMAL(9,2) NOT NULL,
    Estado SMALLINT NOT NULL,
    Usuario_Carga VARCHAR(50) NULL,
    Fecha_Carga DATETIME NULL,
    Usuario_aplica VARCHAR(50) NULL,
    Fecha_Aplica DATETIME NULL,
    Usuario_Modifica VARCHAR(50) NULL,
    Usuario_Fecha_Actualiza DATETIME NULL,
    PRIMARY KEY (Empresa, ID)
);

CREATE TABLE RH_CargaAumento_Excel_Detalle (
    Empresa INT NOT NULL,
    ID INT NOT NULL,
    Empleado INT NOT NULL,
    Nombre VARCHAR(150) NULL,
    Cedula VARCHAR(30) NULL,
    SalarioActual DECIMAL(18,2) NOT NULL,
    MontoAplicaSug DECIMAL(18,2) NOT NULL,
    MontoAplica DECIMAL(18,2) NOT NULL,
    AccionGenerada INT NULL,
    Moneda_Salario INT NOT NULL,
    Salario_Base_Extranjera DECIMAL(18,2) NOT NULL,
    Usuario_Modifica VARCHAR(50) NULL,
    Usuario_Fecha_Actualiza DATETIME NULL,
    PRIMARY KEY (Empresa, ID, Empleado)
);

CREATE TABLE RH_Cese (
    Empresa INT NOT NULL,
    Empleado INT NOT NULL,
    Numero INT NOT NULL,
    Tipo CHAR(1) NOT NULL,
    Fecha DATETIME NOT NULL,
    DiasAplicar DECIMAL(9,2) NOT NULL,
    Desde DATETIME NOT NULL,
    Hasta DATETIME NOT NULL,
    Usuario_Modifica VARCHAR(50) NULL,
    Usuario_Fecha_Actualiza DATETIME NOT NULL,
    PRIMARY KEY (Empresa, Empleado, Numero)
);

CREATE TABLE RH_Recargos (
    Empresa INT NOT NULL,
    Empleado INT NOT NULL,
    Numero INT NOT NULL,
    Desde DATETIME NOT NULL,
    Planillas INT NOT NULL,
    Planillas_aplicadas INT NOT NULL,
    Tipo CHAR(1) NOT NULL,
    Monto DECIMAL(18,2) NOT NULL,
    Usuario_Modifica VARCHAR(50) NULL,
    Usuario_Fecha_Actualiza DATETIME NOT NULL,
    PRIMARY KEY (Empresa, Empleado, Numero)
);

CREATE TABLE RH_Horas_No_laboradas (
    Empresa INT NOT NULL,
    Empleado INT NOT NULL,
    Numero INT NOT NULL,
    Fecha DATETIME NOT NULL,
    Horas DECIMAL(9,2) NOT NULL,
    Motivo VARCHAR(250) NULL,
    Usuario_Modifica VARCHAR(50) NULL,
    Usuario_Fecha_Actualiza DATETIME NOT NULL,
    PRIMARY KEY (Empresa, Empleado, Numero)
);

-- Ausencias

CREATE TABLE RH_Permisos (
    Empresa INT NOT NULL,
    Empleado INT NOT NULL,
    Numero INT NOT NULL,
    Tipo VARCHAR(10) NOT NULL,
    Desde DATETIME NOT NULL,
    Hasta DATETIME NOT NULL,
    DiasAAplicar DECIMAL(9,2) NOT NULL,
    DiasSaldo DECIMAL(9,2) NOT NULL,
    Motivo VARCHAR(250) NULL,
    Estado CHAR(1) NOT NULL,
    idDetalleAP INT NOT NULL,
    Info_Desde DATETIME NOT NULL,
    Info_Hasta DATETIME NOT NULL,
    Usuario_Modifica VARCHAR(50) NULL,
    Usuario_Fecha_Actualiza DATETIME NOT NULL,
    PRIMARY KEY (Empresa, Empleado, Numero)
);

CREATE TABLE RH_Incapacidad (
    Empresa INT NOT NULL,
    Empleado INT NOT NULL,
    Numero INT NOT NULL,
    Tipo INT NOT NULL,
    Desde DATETIME NOT NULL,
    Hasta DATETIME NOT NULL,
    DiasAAplicar DECIMAL(9,2) NOT NULL,
    DiasAplicados DECIMAL(9,2) NOT NULL,
    Motivo VARCHAR(250) NULL,
    Estado CHAR(1) NOT NULL,
    idDetalleAP INT NOT NULL,
    MontoPagoDia DECIMAL(18,2) NOT NULL,
    Info_Desde DATETIME NOT NULL,
    Info_Hasta DATETIME NOT NULL,
    Usuario_Modifica VARCHAR(50) NULL,
    Usuario_Fecha_Actualiza DATETIME NOT NULL,
    PRIMARY KEY (Empresa, Empleado, Numero)
);

CREATE TABLE RH_Suspencion (
    Empresa INT NOT NULL,
    Empleado INT NOT NULL,
    Numero INT NOT NULL,
    Tipo INT NULL,
    Desde DATETIME NOT NULL,
    Hasta DATETIME NOT NULL,
    DiasAAplicar DECIMAL(9,2) NOT NULL,
    DiasSaldo DECIMAL(9,2) NOT NULL,
    Motivo VARCHAR(250) NULL,
    Estado CHAR(1) NOT NULL,
    idDetalleAP INT NOT NULL,
    Info_Desde DATETIME NOT NULL,
    Info_Hasta DATETIME NOT NULL,
    Usuario_Modifica VARCHAR(50) NULL,
    Usuario_Fecha_Actualiza DATETIME NOT NULL,
    PRIMARY KEY (Empresa, Empleado, Numero)
);

-- Acción periódica: un encabezado de grupo no tiene empleado
CREATE TABLE RH_AccionPeriodicoEncabezado (
    Empresa INT NOT NULL,
    Empleado INT NULL,
    Numero INT NOT NULL,
    TipoAccion VARCHAR(10) NOT NULL,
    Fecha DATETIME NOT NULL,
    Comentario VARCHAR(250) NULL,
    Estado CHAR(1) NOT NULL,
    Desde DATETIME NOT NULL,
    Hasta DATETIME NOT NULL,
    DiasAAplicar DECIMAL(9,2) NOT NULL,
    DiasSaldo DECIMAL(9,2) NOT NULL,
    Motivo VARCHAR(250) NULL,
    CantPendienteVac DOUBLE NOT NULL,
    Tipo VARCHAR(10) NULL,
    MontoPagoDia DECIMAL(18,2) NOT NULL,
    Info_Desde DATETIME NOT NULL,
    Info_Hasta DATETIME NOT NULL,
    Usuario_Modifica VARCHAR(50) NULL,
    Usuario_Fecha_Actualiza DATETIME NOT NULL,
    UNIQUE KEY (Empresa, Empleado, Numero)
);

CREATE TABLE RH_AccionPeriodicoDetalle (
    idDetalle INT NOT NULL AUTO_INCREMENT,
    Empresa INT NOT NULL,
    Empleado INT NOT NULL,
    Numero INT NOT NULL,
    Estado CHAR(1) NOT NULL,
    Desde DATETIME NOT NULL,
    Hasta DATETIME NOT NULL,
    DiasAAplicar DECIMAL(9,2) NOT NULL,
    UltimoReg BOOLEAN NOT NULL,
    Usuario_Modifica VARCHAR(50) NULL,
    Usuario_Fecha_Actualiza DATETIME NULL,
    PRIMARY KEY (idDetalle),
    KEY (Empresa, Empleado, Numero)
);

-- Liquidación

CREATE TABLE RH_PRELiquidacion (
    Empresa INT NOT NULL,
    Empleado INT NOT NULL,
    Tipo INT NOT NULL,
    Fecha_Ingreso DATETIME NOT NULL,
    Fecha_Salida DATETIME NOT NULL,
    ProCesantia DECIMAL(18,2) NOT NULL,
    ProVacaciones DECIMAL(18,2) NOT NULL,
    DiasVacaciones DECIMAL(9,2) NOT NULL,
    DiasCesantia DECIMAL(9,2) NOT NULL,
    DiasPreaviso DECIMAL(9,2) NOT NULL,
    DiasLactancia DECIMAL(9,2) NOT NULL,
    SalarioNeto DECIMAL(18,2) NOT NULL,
    AcumAguinaldo DECIMAL(18,2) NOT NULL,
    AportePatrono DECIMAL(18,2) NOT NULL,
    Motivo VARCHAR(250) NULL,
    DiasPreavRe DECIMAL(9,2) NOT NULL,
    DiasOtrosRe DECIMAL(9,2) NOT NULL,
    MontoRebaja DECIMAL(18,2) NOT NULL,
    MontoLiq DECIMAL(18,2) NOT NULL,
    Comentario VARCHAR(500) NULL,
    Fecha_Cese DATETIME NOT NULL,
    TotalCesantia DECIMAL(18,2) NOT NULL,
    TotalPreaviso DECIMAL(18,2) NOT NULL,
    TotalVacaciones DECIMAL(18,2) NOT NULL,
    TotalAguinaldo DECIMAL(18,2) NOT NULL,
    TotalBono14 DECIMAL(18,2) NOT NULL,
    DiasAguinaldo SMALLINT NOT NULL,
    DiasBono14 SMALLINT NOT NULL,
    Dias_AdelantoCesantia DECIMAL(9,2) NOT NULL,
    Total_AdelantoCesantia DECIMAL(18,2) NOT NULL,
    Beneficiario_Liquidacion VARCHAR(150) NULL,
    Beneficiario_Preaviso VARCHAR(150) NULL,
    Beneficiario_OtrosDias VARCHAR(150) NULL,
    PRIMARY KEY (Empresa, Empleado)
);

CREATE TABLE RH_PRELiquidacionCXC (
    Empresa INT NOT NULL,
    Empleado INT NOT NULL,
    TipoCXC INT NOT NULL,
    Monto DECIMAL(18,2) NOT NULL,
    Beneficiario_CXC VARCHAR(150) NULL,
    PRIMARY KEY (Empresa, Empleado, TipoCXC)
);

CREATE TABLE RH_PRELiquidacionSalario (
    Empresa INT NOT NULL,
    Empleado INT NOT NULL,
    Tipo VARCHAR(10) NOT NULL,
    IngresoDeduccion INT NOT NULL,
    Monto DECIMAL(18,2) NOT NULL,
    PRIMARY KEY (Empresa, Empleado, IngresoDeduccion, Tipo)
);

CREATE TABLE RH_PRELiquidacionSalDevengados (
    Empresa INT NOT NULL,
    Empleado INT NOT NULL,
    Mes INT NOT NULL,
    Ano INT NOT NULL,
    SalarioDiario DECIMAL(18,2) NOT NULL,
    SalarioMes DECIMAL(18,2) NOT NULL,
    AcumCesantia DECIMAL(18,2) NOT NULL,
    AcumVacaciones DECIMAL(18,2) NOT NULL,
    DiasLaborados DECIMAL(9,2) NOT NULL,
    PRIMARY KEY (Empresa, Empleado, Mes, Ano)
);

CREATE TABLE RH_Liquidacion (
    Empresa INT NOT NULL,
    Empleado INT NOT NULL,
    Numero INT NOT NULL,
    Tipo INT NOT NULL,
    Fecha_Ingreso DATETIME NOT NULL,
    Fecha_Salida DATETIME NOT NULL,
    ProCesantia DECIMAL(18,2) NOT NULL,
    ProVacaciones DECIMAL(18,2) NOT NULL,
    DiasVacaciones DECIMAL(9,2) NOT NULL,
    DiasCesantia DECIMAL(9,2) NOT NULL,
    DiasPreaviso DECIMAL(9,2) NOT NULL,
    DiasLactancia DECIMAL(9,2) NOT NULL,
    SalarioNeto DECIMAL(18,2) NOT NULL,
    AcumAguinaldo DECIMAL(18,2) NOT NULL,
    AportePatrono DECIMAL(18,2) NOT NULL,
    Motivo VARCHAR(250) NULL,
    DiasPreavRe DECIMAL(9,2) NOT NULL,
    DiasOtrosRe DECIMAL(9,2) NOT NULL,
    MontoRebaja DECIMAL(18,2) NOT NULL,
    MontoLiq DECIMAL(18,2) NOT NULL,
    Comentario VARCHAR(500) NULL,
    AsientoConta INT NOT NULL,
    Fecha_Cese DATETIME NOT NULL,
    Usuario_Modifica VARCHAR(50) NULL,
    Usuario_Fecha_Actualiza DATETIME NOT NULL,
    TotalCesantia DECIMAL(18,2) NOT NULL,
    TotalPreaviso DECIMAL(18,2) NOT NULL,
    TotalVacaciones DECIMAL(18,2) NOT NULL,
    TotalAguinaldo DECIMAL(18,2) NOT NULL,
    TotalBono14 DECIMAL(18,2) NOT NULL,
    DiasAguinaldo SMALLINT NOT NULL,
    DiasBono14 SMALLINT NOT NULL,
    Dias_AdelantoCesantia DECIMAL(9,2) NOT NULL,
    Total_AdelantoCesantia DECIMAL(18,2) NOT NULL,
    Beneficiario_Liquidacion VARCHAR(150) NULL,
    Beneficiario_Preaviso VARCHAR(150) NULL,
    Beneficiario_OtrosDias VARCHAR(150) NULL,
    PRIMARY KEY (Empresa, Empleado, Numero)
);

-- Procedimientos

DELIMITER //

-- Mueve el consecutivo (Empresa, Tipo) en uno y lo deja en pNumero; el primero es 1
CREATE PROCEDURE PL_SiguienteConsecutivo(IN pEmpresa INT, IN pTipo VARCHAR(50), OUT pNumero INT)
BEGIN
    INSERT INTO PL_Consecutivos (Empresa, Tipo, Consecutivo) VALUES (pEmpresa, pTipo, 1)
        ON DUPLICATE KEY UPDATE Consecutivo = Consecutivo + 1;
    SELECT Consecutivo INTO pNumero FROM PL_Consecutivos WHERE Empresa = pEmpresa AND Tipo = pTipo;
END //

CREATE PROCEDURE PL_ConsecutivoWeb(IN pEmpresa INT, IN pTipo VARCHAR(50))
BEGIN
    DECLARE vNumero INT;
    CALL PL_SiguienteConsecutivo(pEmpresa, pTipo, vNumero);
    SELECT vNumero AS Consecutivo;
END //

-- El consecutivo general: un contador propio, aparte de los de cada empresa
CREATE PROCEDURE PL_Consecutivo()
BEGIN
    CALL PL_ConsecutivoWeb(0, 'PL_Consecutivo');
END //

-- Pasa la preliquidación del empleado a la liquidación número pNumero y lo inactiva
CREATE PROCEDURE RH_Liquidar(IN pEmpresa INT, IN pEmpleado INT, IN pNombreEmpleado VARCHAR(150), IN pFecha VARCHAR(8),
                             IN pListaNegra CHAR(1), IN pUsuarioId VARCHAR(50), OUT pNumero INT)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM RH_PRELiquidacion WHERE Empresa = pEmpresa AND Empleado = pEmpleado) THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'El empleado no tiene preliquidación';
    END IF;
    CALL PL_SiguienteConsecutivo(pEmpresa, 'Liquidacion', pNumero);
    INSERT INTO RH_Liquidacion (Empresa, Empleado, Numero, Tipo, Fecha_Ingreso, Fecha_Salida, ProCesantia, ProVacaciones,
        DiasVacaciones, DiasCesantia, DiasPreaviso, DiasLactancia, SalarioNeto, AcumAguinaldo, AportePatrono, Motivo,
        DiasPreavRe, DiasOtrosRe, MontoRebaja, MontoLiq, Comentario, AsientoConta, Fecha_Cese, Usuario_Modifica,
        Usuario_Fecha_Actualiza, TotalCesantia, TotalPreaviso, TotalVacaciones, TotalAguinaldo, TotalBono14, DiasAguinaldo,
        DiasBono14, Dias_AdelantoCesantia, Total_AdelantoCesantia, Beneficiario_Liquidacion, Beneficiario_Preaviso,
        Beneficiario_OtrosDias)
    SELECT Empresa, Empleado, pNumero, Tipo, Fecha_Ingreso, pFecha, ProCesantia, ProVacaciones,
        DiasVacaciones, DiasCesantia, DiasPreaviso, DiasLactancia, SalarioNeto, AcumAguinaldo, AportePatrono, Motivo,
        DiasPreavRe, DiasOtrosRe, MontoRebaja, MontoLiq, Comentario, 0, Fecha_Cese, pUsuarioId,
        NOW(), TotalCesantia, TotalPreaviso, TotalVacaciones, TotalAguinaldo, TotalBono14, DiasAguinaldo,
        DiasBono14, Dias_AdelantoCesantia, Total_AdelantoCesantia,
        COALESCE(NULLIF(Beneficiario_Liquidacion, ''), pNombreEmpleado), Beneficiario_Preaviso, Beneficiario_OtrosDias
    FROM RH_PRELiquidacion WHERE Empresa = pEmpresa AND Empleado = pEmpleado;
    UPDATE PL_Empleados SET Estado = 'I', ListaNegra = pListaNegra WHERE Empresa = pEmpresa AND Empleado = pEmpleado;
    SELECT pNumero AS Numero;
END //

-- Un renglón por mes de los salarios devengados, en los doce meses que terminan en el mes de pFecha
CREATE PROCEDURE RH_Calculos_Liquidacion(IN pEmpresa INT, IN pEmpleado INT, IN pFecha VARCHAR(8), IN pTipoCambio DECIMAL(18,4))
BEGIN
    DECLARE vMes INT DEFAULT YEAR(pFecha) * 12 + MONTH(pFecha);
    SELECT CONCAT(LPAD(Mes, 2, '0'), '/', Ano) AS Periodo,
           SalarioDiario * pTipoCambio AS MontoDia,
           SalarioMes * pTipoCambio AS Monto,
           DiasLaborados,
           AcumVacaciones * pTipoCambio AS MontoVaca,
           AcumCesantia * pTipoCambio AS MontoCesa,
           Mes, Ano
    FROM RH_PRELiquidacionSalDevengados
    WHERE Empresa = pEmpresa AND Empleado = pEmpleado AND Ano * 12 + Mes BETWEEN vMes - 11 AND vMes
    ORDER BY Ano, Mes;
END //

-- Anula (Estado 'N') las líneas de la vacación periódica que caen entre pDesde y pHasta, y el
-- encabezado cuando no le queda ninguna línea activa. Lo último que corre es la anulación de las
-- líneas: sus filas son las que recibe el llamador.
CREATE PROCEDURE RH_AnularVacaciones(IN pEmpresa INT, IN pEmpleado INT, IN pNumero INT, IN pDesde VARCHAR(8),
                                     IN pHasta VARCHAR(8), IN pVersion CHAR(1))
BEGIN
    IF pVersion = 'N' THEN
        UPDATE RH_AccionPeriodicoEncabezado E SET Estado = 'N'
        WHERE E.Empresa = pEmpresa AND E.Empleado = pEmpleado AND E.Numero = pNumero
          AND EXISTS (SELECT 1 FROM RH_AccionPeriodicoDetalle D
                      WHERE D.Empresa = E.Empresa AND D.Empleado = E.Empleado AND D.Numero = E.Numero
                        AND D.Estado <> 'N' AND D.Desde >= pDesde AND D.Hasta <= pHasta)
          AND NOT EXISTS (SELECT 1 FROM RH_AccionPeriodicoDetalle D
                          WHERE D.Empresa = E.Empresa AND D.Empleado = E.Empleado AND D.Numero = E.Numero
                            AND D.Estado <> 'N' AND (D.Desde < pDesde OR D.Hasta > pHasta));
        UPDATE RH_AccionPeriodicoDetalle SET Estado = 'N'
        WHERE Empresa = pEmpresa AND Empleado = pEmpleado AND Numero = pNumero
          AND Estado <> 'N' AND Desde >= pDesde AND Hasta <= pHasta;
    END IF;
END //

-- Revalúa el mínimo y/o el máximo de una categoría salarial por un monto ('M') o un porcentaje ('P')
CREATE PROCEDURE RH_RevalucionCategoria(IN pEmpresa INT, IN pCategoria INT, IN pIndMontoPorc CHAR(1), IN pValor DECIMAL(18,4),
                                        IN pChkMin BOOLEAN, IN pChkMax BOOLEAN, IN pMSG VARCHAR(250), IN pUsuario_id VARCHAR(50))
BEGIN
    UPDATE RH_Categorias
    SET Salario_Minimo = IF(pChkMin, IF(pIndMontoPorc = 'P', Salario_Minimo * (1 + pValor / 100), Salario_Minimo + pValor), Salario_Minimo),
        Salario_Maximo = IF(pChkMax, IF(pIndMontoPorc = 'P', Salario_Maximo * (1 + pValor / 100), Salario_Maximo + pValor), Salario_Maximo),
        Comentario = pMSG,
        Usuario_Modifica = pUsuario_id,
        Usuario_Fecha_Actualiza = NOW()
    WHERE Empresa = pEmpresa AND Categoria = pCategoria;
END //

-- Aumento desde pDesde para el empleado, o para cada empleado activo de la empresa si pEmpleado es 0:
-- 'P' sube el salario un pValor por ciento, 'M' le suma pValor, 'S' lo deja en pValor
CREATE PROCEDURE RH_AumenRetroactivos(IN pEmpresa INT, IN pDesde VARCHAR(8), IN pProposito VARCHAR(250), IN pEmpleado INT,
                                      IN pIndPorcMontoSal CHAR(1), IN pValor DECIMAL(18,4), IN pUsuario_id VARCHAR(50))
BEGIN
    DECLARE vFin BOOLEAN DEFAULT FALSE;
    DECLARE vEmpleado INT;
    DECLARE vSalario DECIMAL(18,2);
    DECLARE vNuevo DECIMAL(18,2);
    DECLARE vNumero INT;
    DECLARE cEmpleados CURSOR FOR
        SELECT Empleado, Salario FROM PL_Empleados
        WHERE Empresa = pEmpresa AND (Empleado = pEmpleado OR (pEmpleado = 0 AND Estado = 'A'));
    DECLARE CONTINUE HANDLER FOR NOT FOUND SET vFin = TRUE;
    OPEN cEmpleados;
    empleados: LOOP
        FETCH cEmpleados INTO vEmpleado, vSalario;
        IF vFin THEN
            LEAVE empleados;
        END IF;
        SET vNuevo = CASE pIndPorcMontoSal WHEN 'P' THEN vSalario * (1 + pValor / 100)
                                           WHEN 'M' THEN vSalario + pValor
                                           ELSE pValor END;
        CALL PL_SiguienteConsecutivo(999999, 'AccionP', vNumero);
        INSERT INTO RH_AccionPersonal (Empresa, Empleado, Numero, Tipo, Fecha, Comentario, Estado)
            VALUES (pEmpresa, vEmpleado, vNumero, 'AU', pDesde, pProposito, 'P');
        INSERT INTO RH_Aumentos (Empresa, Empleado, Numero, SalarioAnterior, SalarioActual, Tipo, Usuario_Modifica, Usuario_Fecha_Actualiza)
            VALUES (pEmpresa, vEmpleado, vNumero, vSalario, vNuevo, pIndPorcMontoSal, pUsuario_id, NOW());
        UPDATE PL_Empleados SET Salario = vNuevo WHERE Empresa = pEmpresa AND Empleado = vEmpleado;
    END LOOP;
    CLOSE cEmpleados;
END //

DELIMITER ;
