-- The one schema of the service: the system tables (users, permissions, sessions, the system
-- company) and the company tables that the operations read. One PostgreSQL database may hold both.

-- Listas de precios (issue 8)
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
