-- The one schema of the service: the system tables (users, permissions, sessions, the system
-- company) and the company tables that the operations read. One PostgreSQL database may hold both.

-- Stock físico
CREATE TABLE estados (
    estado varchar(10) PRIMARY KEY,
    nombre varchar(60),
    abiertopordeposito boolean NOT NULL DEFAULT false,
    valoradopordeposito boolean NOT NULL DEFAULT false
);
CREATE TABLE largosfamilia (
    familia integer NOT NULL,
    grupo integer NOT NULL,
    subgrupo integer NOT NULL
);
CREATE TABLE articulos (
    articulo varchar(20) PRIMARY KEY,
    nombre varchar(60),
    familia varchar(20),
    ubicacion varchar(20)
);
CREATE TABLE articulosalternativos (
    alternativo varchar(30),
    articulo varchar(20),
    PRIMARY KEY (alternativo, articulo)
);
CREATE TABLE depositos (
    deposito varchar(10) PRIMARY KEY,
    nombre varchar(60)
);
CREATE TABLE partidas (
    articulo varchar(20),
    partida varchar(20),
    descripcion varchar(60),
    vencimiento date,
    PRIMARY KEY (articulo, partida)
);
CREATE TABLE movimientosstock (
    id serial PRIMARY KEY,
    fecha date NOT NULL,
    estado varchar(10) NOT NULL,
    articulo varchar(20) NOT NULL,
    deposito varchar(10) NOT NULL DEFAULT '',
    partida varchar(20) NOT NULL DEFAULT '',
    entrada numeric(18,4) NOT NULL DEFAULT 0,
    salida numeric(18,4) NOT NULL DEFAULT 0
);
CREATE TABLE cierresstock (
    estado varchar(10),
    deposito varchar(10) DEFAULT '',
    fecha date,
    PRIMARY KEY (estado, deposito, fecha)
);

-- Stock valorado
-- El valor de la entrada o la salida de un movimiento de movimientosstock en una contabilidad.
CREATE TABLE valoresstock (
    movimiento integer NOT NULL,
    contabilidad varchar(20) NOT NULL,
    entrada numeric(18,4) NOT NULL DEFAULT 0,
    salida numeric(18,4) NOT NULL DEFAULT 0,
    PRIMARY KEY (movimiento, contabilidad)
);

-- Numeradores y boletas
CREATE TABLE numeradores (
    numerador varchar(20) NOT NULL,
    local varchar(20) NOT NULL,
    numero integer NOT NULL,
    PRIMARY KEY (numerador, local)
);
CREATE TABLE boletas (
    numero integer PRIMARY KEY,
    cliente varchar(20) NOT NULL,
    tecnico varchar(20) NOT NULL,
    fecha date NOT NULL,
    minutos integer NOT NULL,
    pendiente boolean NOT NULL,
    facturacion varchar(20) NOT NULL,
    contrato varchar(20) NOT NULL
);

-- Transacciones, facturas y monitores
CREATE TABLE transacciones (
    transaccion integer PRIMARY KEY,
    fecha date NOT NULL,
    tipodoc varchar(10) NOT NULL,
    numero integer NOT NULL,
    cliente varchar(20) NOT NULL,
    vendedor varchar(20) NOT NULL,
    total numeric(14,2) NOT NULL,
    UNIQUE (fecha, tipodoc, numero)
);
CREATE TABLE transaccionlineas (
    transaccion integer NOT NULL REFERENCES transacciones,
    linea integer NOT NULL,
    articulo varchar(20) NOT NULL,
    cantidad numeric(14,2) NOT NULL,
    importe numeric(14,2) NOT NULL,
    PRIMARY KEY (transaccion, linea)
);
CREATE TABLE monitores (
    codigo varchar(20) PRIMARY KEY,
    nombre varchar(60) NOT NULL
);
CREATE TABLE monitorfilas (
    monitor varchar(20) NOT NULL REFERENCES monitores,
    fecha date NOT NULL,
    tipodoc varchar(10) NOT NULL,
    numero integer NOT NULL,
    PRIMARY KEY (monitor, fecha, tipodoc, numero)
);

-- Usuarios, empresas y permisos
-- Application users with their password, active flag and the database login they connect with.
CREATE TABLE usuarios (
    usuario varchar(50) PRIMARY KEY,
    contrasena varchar(100) NOT NULL,
    activo boolean NOT NULL DEFAULT true,
    usuariobd varchar(50) NOT NULL,
    contrasenabd varchar(100) NOT NULL
);
-- The companies: each is the name of an ODBC data source.
CREATE TABLE empresas (
    empresa varchar(50) PRIMARY KEY
);
CREATE TABLE usuariosempresas (
    usuario varchar(50) NOT NULL,
    empresa varchar(50) NOT NULL,
    PRIMARY KEY (usuario, empresa)
);
-- What each user may do: entity and action as the operations name them (e.g. SaldoContable, Visualizacion).
CREATE TABLE permisos (
    usuario varchar(50) NOT NULL,
    entidad varchar(50) NOT NULL,
    accion varchar(50) NOT NULL,
    PRIMARY KEY (usuario, entidad, accion)
);
CREATE TABLE sesiones (
    idsesion serial PRIMARY KEY,
    usuario varchar(50) NOT NULL,
    descripcion varchar(100),
    inicio timestamp NOT NULL,
    fin timestamp,
    descripcionfin varchar(100)
);
-- One row: the system company.
CREATE TABLE empresasistema (
    empresa varchar(50) PRIMARY KEY
);

-- Listas de precios
-- Precio de un artículo en una lista y moneda, en la unidad dada, vigente desde fecha hasta la fila
-- siguiente del mismo artículo, lista y moneda.
CREATE TABLE precios (
    lista text NOT NULL,
    articulo text NOT NULL,
    moneda text NOT NULL,
    fecha date NOT NULL,
    precio numeric(18,4) NOT NULL,
    unidad text NOT NULL,
    PRIMARY KEY (lista, articulo, moneda, fecha)
);
-- Precios de los proveedores, del mismo modo.
CREATE TABLE preciosproveedores (
    proveedor text NOT NULL,
    articulo text NOT NULL,
    moneda text NOT NULL,
    fecha date NOT NULL,
    precio numeric(18,4) NOT NULL,
    unidad text NOT NULL,
    PRIMARY KEY (proveedor, articulo, moneda, fecha)
);
-- Unidades de un artículo y su factor de conversión.
CREATE TABLE unidadesarticulos (
    articulo text NOT NULL,
    unidad text NOT NULL,
    factor numeric(18,6) NOT NULL,
    PRIMARY KEY (articulo, unidad)
);

-- Saldos contables
-- A balance is (credito - debito) * signo of the rubro: signo -1 for accounts that grow with debits.
CREATE TABLE rubros (rubro varchar(20) PRIMARY KEY, nombre varchar(100), signo smallint NOT NULL DEFAULT 1, moneda int);
CREATE TABLE codigos (codigo varchar(20) PRIMARY KEY, nombre varchar(100), cuentaauxiliar varchar(20), grupoeconomico varchar(20));
CREATE TABLE gruposcodigos (grupo varchar(20), codigo varchar(20), PRIMARY KEY (grupo, codigo));
CREATE TABLE vistasroles (vista varchar(20), rol varchar(20), codigo varchar(20), PRIMARY KEY (vista, rol, codigo));
CREATE TABLE bases (base varchar(20) PRIMARY KEY, nombre varchar(100));
CREATE TABLE basesrubros (base varchar(20), rubro varchar(20), PRIMARY KEY (base, rubro));
CREATE TABLE contabilidades (contabilidad varchar(20) PRIMARY KEY, nombre varchar(100), moneda int NOT NULL);
CREATE TABLE movimientoscontables (numero serial PRIMARY KEY, asiento int NOT NULL, fecha date NOT NULL,
    rubro varchar(20) NOT NULL, codigo varchar(20) NOT NULL, contabilidad varchar(20) NOT NULL,
    debito numeric(18,2) NOT NULL DEFAULT 0, credito numeric(18,2) NOT NULL DEFAULT 0, concepto varchar(100));

-- Documentos, pagos, acciones automáticas y archivos
-- A document of an account (rubro) and code; cancelado: paid off. A payment's amount goes to
-- documents in pagosdocumentos; what it does not assign is on account.
CREATE TABLE documentos (documento bigint PRIMARY KEY, rubro varchar(20) NOT NULL, codigo varchar(20) NOT NULL,
    fecha date NOT NULL, vencimiento date NOT NULL, moneda int NOT NULL, importe numeric(18,2) NOT NULL,
    cancelado boolean NOT NULL DEFAULT false);
CREATE TABLE pagos (pago bigint PRIMARY KEY, rubro varchar(20) NOT NULL, codigo varchar(20) NOT NULL,
    fecha date NOT NULL, moneda int NOT NULL, importe numeric(18,2) NOT NULL);
CREATE TABLE pagosdocumentos (pago bigint, documento bigint, importe numeric(18,2) NOT NULL, PRIMARY KEY (pago, documento));
-- An automatic action of a transaction (transacciones.transaccion) and its variables.
CREATE TABLE accionesauto (accion int PRIMARY KEY, nombre varchar(60) NOT NULL, transaccion int NOT NULL);
CREATE TABLE accionesautovariables (accion int, variable varchar(60), valor varchar(200), PRIMARY KEY (accion, variable));
-- Files attached to a transaction (imagen: an image) and images of a journal entry (asiento).
CREATE TABLE archivostransacciones (transaccion int, nombre varchar(200), imagen boolean NOT NULL DEFAULT false,
    contenido bytea NOT NULL, PRIMARY KEY (transaccion, nombre));
CREATE TABLE imagenesasientos (asiento int, nombre varchar(200), contenido bytea NOT NULL, PRIMARY KEY (asiento, nombre));

-- Estadísticas
-- An analysis: its attributes (DatoEstadistica reads any column by name) and its signo: a balance is
-- (credito - debito) * signo, as for rubros.
CREATE TABLE estadisticas (estadistica varchar(20) PRIMARY KEY, nombre varchar(100), signo smallint NOT NULL DEFAULT 1);
-- Its dated figures per contabilidad, each under up to four parameter values ('' for none).
CREATE TABLE movimientosestadisticas (numero serial PRIMARY KEY, estadistica varchar(20) NOT NULL, fecha date NOT NULL,
    parametro1 varchar(20) NOT NULL DEFAULT '', parametro2 varchar(20) NOT NULL DEFAULT '',
    parametro3 varchar(20) NOT NULL DEFAULT '', parametro4 varchar(20) NOT NULL DEFAULT '',
    contabilidad varchar(20) NOT NULL, debito numeric(18,2) NOT NULL DEFAULT 0, credito numeric(18,2) NOT NULL DEFAULT 0);

-- Paginación de entidades
-- Los contratos de cada cliente (entidad ClieContrato); las cuentas (Rubro) son la tabla rubros.
CREATE TABLE clientescontratos (
    cliente varchar(20) NOT NULL,
    contrato varchar(20) NOT NULL,
    descripcion varchar(100),
    PRIMARY KEY (cliente, contrato)
);

-- Listas de entidades
-- Las cuentas auxiliares (codigos.cuentaauxiliar) y las familias de artículos (articulos.familia).
CREATE TABLE cuentasauxiliares (cuentaauxiliar varchar(20) PRIMARY KEY, nombre varchar(100));
CREATE TABLE familias (familia varchar(20) PRIMARY KEY, nombre varchar(100));
-- Atributos de un artículo (COLOR, ROJO) y artículos vinculados a otro.
CREATE TABLE atributosarticulos (articulo varchar(20), atributo varchar(30), valor varchar(60), PRIMARY KEY (articulo, atributo));
CREATE TABLE vinculosarticulos (articulo varchar(20), vinculado varchar(20), PRIMARY KEY (articulo, vinculado));
-- Horarios de un tipo de hora, de desde a hasta ('08:00').
CREATE TABLE horarios (tipohora varchar(20), desde varchar(5), hasta varchar(5), nombre varchar(100), PRIMARY KEY (tipohora, desde));
-- Escala de descuento: del código, sobre un artículo (A) o familia (F), desde una cantidad, vigente de
-- fechavigenciadesde a fechavigenciahasta (null: sin fin).
CREATE TABLE escalasdescuento (codigo varchar(20), esarticuloofamilia char(1), articulofamilia varchar(20),
    fechavigenciadesde date, fechavigenciahasta date, cantidad numeric(18,4), descuento numeric(8,4) NOT NULL,
    PRIMARY KEY (codigo, esarticuloofamilia, articulofamilia, fechavigenciadesde, cantidad));
CREATE TABLE variedades (variedad varchar(20) PRIMARY KEY, nombre varchar(100));
CREATE TABLE formaspago (formapago varchar(20) PRIMARY KEY, nombre varchar(100));
-- Empresas de los contactos (no las empresas del sistema) y sus contactos, cada uno de una categoría.
CREATE TABLE empresascontactos (empresa varchar(20) PRIMARY KEY, nombre varchar(100));
CREATE TABLE contactos (empresa varchar(20), contacto varchar(20), nombre varchar(100), categoria varchar(20),
    telefono varchar(30), correo varchar(100), PRIMARY KEY (empresa, contacto));

-- Datos de entidades
-- Las monedas (el código entero de rubros, contabilidades y documentos) y su tipo de cambio de cada
-- fecha: oficial, comprador y vendedor.
CREATE TABLE monedas (moneda int PRIMARY KEY, nombre varchar(100));
CREATE TABLE tiposcambio (moneda int, fecha date, oficial numeric(18,6) NOT NULL, comprador numeric(18,6) NOT NULL,
    vendedor numeric(18,6) NOT NULL, PRIMARY KEY (moneda, fecha));
-- Los ejercicios, de desde a hasta, y la única fila de datos de la empresa.
CREATE TABLE ejercicios (ejercicio varchar(20) PRIMARY KEY, nombre varchar(100), desde date NOT NULL, hasta date NOT NULL);
CREATE TABLE datosempresa (nombre varchar(100) PRIMARY KEY, fechaultimaactualizacion date);
