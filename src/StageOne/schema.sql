-- StageOne's tables (Oracle DDL), with only the columns the program uses. No rows: accounts come
-- from outside (see the README).

-- The accounts that may receive objects.
CREATE TABLE winxmit (
  account VARCHAR2(20) NOT NULL,
  CONSTRAINT winxmit_pk PRIMARY KEY (account)
);

CREATE SEQUENCE object_hdr_seq START WITH 1 INCREMENT BY 1;

-- One staged object for an account; date_recvd is set once the account has received it.
CREATE TABLE object_hdr (
  id NUMBER(10) NOT NULL,
  user_acct VARCHAR2(20) NOT NULL,
  name VARCHAR2(100) NOT NULL,
  date_staged DATE,
  start_date DATE,
  object_folder VARCHAR2(255),
  date_recvd DATE,
  CONSTRAINT object_hdr_pk PRIMARY KEY (id)
);

-- One row per file of the object, sent in seq_no order.
CREATE TABLE object_det (
  hdr_id NUMBER(10) NOT NULL,
  user_acct VARCHAR2(20) NOT NULL,
  name VARCHAR2(100) NOT NULL,
  seq_no NUMBER(5) NOT NULL,
  filename VARCHAR2(255) NOT NULL,
  CONSTRAINT object_det_pk PRIMARY KEY (hdr_id, seq_no),
  CONSTRAINT object_det_hdr_fk FOREIGN KEY (hdr_id) REFERENCES object_hdr (id)
);
